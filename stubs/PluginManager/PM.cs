// Stand-in for the plug-in manager's namespaces PM (CloudSave: not available on this machine) and PM.Utils (PMLogger, PMLogLevel, PMNativeUtils: device values from this machine).
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace PM
{
    public static class CloudSave
    {
        public static event Action LoadCompleteHandler;

        public static bool isAvailable
        {
            get { return false; }
        }

        public static void SetInt(string key, int val)
        {
        }

        public static int GetInt(string key, int defaultValue)
        {
            return defaultValue;
        }

        public static void SetString(string key, string val)
        {
        }

        public static string GetString(string key, string defaultValue)
        {
            return defaultValue;
        }

        public static void Synchronize()
        {
        }
    }
}

namespace PM.Utils
{
    public enum PMLogLevel
    {
        LOW
    }

    public static class PMLogger
    {
        public static bool DEBUG;

        public static void Log(string message)
        {
            Debug.Log("[PM] " + message);
        }

        public static void Log(string message, PMLogLevel level, UnityEngine.Object context)
        {
            Debug.Log("[PM] [" + level + "] " + message, context);
        }
    }

    public static class PMNativeUtils
    {
        public static string GetAppVersion()
        {
            return Application.version;
        }

        // No SIM card on this machine: no mobile country or network code.
        public static string GetMCC()
        {
            return string.Empty;
        }

        public static string GetMNC()
        {
            return string.Empty;
        }

        public static string GetAdvertisingId()
        {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToString();
        }
    }
}
