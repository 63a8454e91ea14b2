/*
 * Static facade that forwards each call unchanged to the IgaworksUnityPluginAOS plugin class. It
 * covers plugin setup, the application and session lifecycle, and Adbrix first-time, retention and
 * purchase events.
 */
using UnityEngine;

public static class ZAdbrix
{
    /// <summary>
    /// Adds no checks or state of its own, so call order, such as Init before the others, is
    /// whatever the plugin itself requires.
    /// </summary>
    public static void Init()
    {
        IgaworksUnityPluginAOS.InitPlugin();
    }

    public static void StartApplication()
    {
        IgaworksUnityPluginAOS.Common.startApplication();        
    }
    public static void StartSession()
    {
        IgaworksUnityPluginAOS.Common.startSession();
    }
    public static void EndSession()
    {
        IgaworksUnityPluginAOS.Common.endSession();
    }

    public static void FirstTimeExperience( string name )
    {
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(name);
    }
    public static void Retention( string name )
    {
        IgaworksUnityPluginAOS.Adbrix.retention(name);
    }
    public static void Retention( string name, string param )
    {
        IgaworksUnityPluginAOS.Adbrix.retention(name, param);
    }
    public static void Buy( string name )
    {
        IgaworksUnityPluginAOS.Adbrix.buy(name);
    }
}
