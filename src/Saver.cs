/*
 * Static helpers over ObscuredPrefs that store and read floats, strings, booleans and vectors,
 * flushing storage after every write. Vectors are split into one float per component under
 * prefixed keys, and booleans are stored as the integers 1 and 0.
 */
using System.Text;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Saver
{
	public static void Save(string key, float value)
	{
		ObscuredPrefs.SetFloat(key, value); 
		ObscuredPrefs.Save();
	}

    public static void Save(string key, string value)
	{
		ObscuredPrefs.SetString(key, value); 
		ObscuredPrefs.Save();
	}
	
	public static void Save(string key, Vector3 value)
	{

			// With key "pos", the components go to "X3pos", "Y3pos" and "Z3pos"; the "2" prefixes
			// for Vector2 keep both vector sizes apart under the same key.
			ObscuredPrefs.SetFloat("X3" + key, value.x);
			ObscuredPrefs.SetFloat("Y3" + key, value.y);
			ObscuredPrefs.SetFloat("Z3" + key, value.z);
			
			ObscuredPrefs.Save();
	}

    public static void Save(string key, Vector2 value)
    {
        ObscuredPrefs.SetFloat("X2" + key, value.x);
        ObscuredPrefs.SetFloat("Y2" + key, value.y);

        ObscuredPrefs.Save();
    }

    public static void Save(string key, bool value)
    {
        if (value == true)
        {
            ObscuredPrefs.SetInt(key, 1);
        }
        else
        {
            ObscuredPrefs.SetInt(key, 0);
        }

        ObscuredPrefs.Save();
    }
	
	public static string LoadString(string key, string defaultStr = "")
	{
		return ObscuredPrefs.GetString(key, defaultStr);
	}
	
	/// <summary>
	/// A missing key reads as 0.
	/// </summary>
	public static float LoadNumber(string key)
	{
		return ObscuredPrefs.GetFloat(key, 0);
	}

    public static bool LoadBoolean(string key, bool defaultValue = false)
    {
        // A missing key returns the default, and any stored integer other than 1 reads as false.
        if (!ObscuredPrefs.HasKey(key))
        {
            return defaultValue;
        }
        return (ObscuredPrefs.GetInt(key) == 1) ? true : false;
    }

	public static Vector3 LoadVector3(string key)
	{
		float x = ObscuredPrefs.GetFloat("X3" + key);
		float y = ObscuredPrefs.GetFloat("Y3" + key);
		float z = ObscuredPrefs.GetFloat("Z3" + key);

		return new Vector3(x, y, z);
	}

    public static Vector2 LoadVector2(string key)
    {
        float x = ObscuredPrefs.GetFloat("X2" + key);
        float y = ObscuredPrefs.GetFloat("Y2" + key);

        return new Vector2(x, y);
    }

    public static void ResetData()
    {
        // Clears all ObscuredPrefs data, not just the keys written through this class.
        ObscuredPrefs.DeleteAll();
    }

    public static void DeleteData(string key)
    {
        ObscuredPrefs.DeleteKey(key);
    }
	
}
