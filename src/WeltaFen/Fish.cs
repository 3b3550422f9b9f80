/*
 * Pairs a value with an in-use flag. Get returns the value without changing the flag, and Return
 * only clears the flag.
 */
using System;
using UnityEngine;

namespace WeltaFen
{
    [Serializable]
    public class Fish<T>
    {
        public T dataObj;
        public bool isUsing;

        public Fish(T dataObj, bool isUsing)
        {
            this.dataObj = dataObj;
            this.isUsing = isUsing;
        }

        public T Get()
        {
            return this.dataObj;
        }

        public void Return()
        {
            this.isUsing = false;
        }
    }
}
