using UnityEngine;
using System.Collections.Generic;

public class LightSourceManager : MonoBehaviour
{
    /// <summary>
    /// The enabled lights on active objects; each LightSource adds and removes itself.
    /// </summary>
    static List<LightSource> _lights = new List<LightSource>();

    static LightSourceManager _instance;

    public static LightSourceManager Instance
    {
        get
        {
            // As AudioManager: found in the scene, or made when no level placed one.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(LightSourceManager)) as LightSourceManager;

                if (_instance == null)
                {
                    new GameObject("LightSourceManager", typeof(LightSourceManager));
                }
            }

            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public static void Add(LightSource light)
    {
        _lights.Add(light);
    }

    public static void Remove(LightSource light)
    {
        _lights.Remove(light);
    }

    /// <summary>
    /// True when the object's position stands inside the cone of an enabled light.
    /// </summary>
    public bool IsLightCone(GameObject obj)
    {
        for (int i = 0; i < _lights.Count; i++)
        {
            if (_lights[i].Contains(obj.transform.position))
            {
                return true;
            }
        }

        return false;
    }
}
