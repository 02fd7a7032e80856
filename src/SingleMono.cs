/*
 * Holds one static instance per component type, set only by Init; Instance stays null until Init
 * runs.
 */
using UnityEngine;

public class SingleMono<T>:MonoBehaviour where T:MonoBehaviour
{
    private static T m_Instance;

    public static T Instance{
        get{
           return m_Instance;
        }
    }

    public virtual void Init(){
        m_Instance = this as T;
    }

    public virtual void OnStart(){
        
    }

    public virtual void OnUpdate(){
        
    }
}
