/*
 * Asset holding a list of effect entries, each an id and object.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectCollection : ScriptableObject {
	public List<EffectEntity> effects;
}
