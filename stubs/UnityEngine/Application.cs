// Stand-in for UnityEngine.Application and its enums.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
        Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
        Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
        Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
        Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40,
        ChineseTraditional = 41, Unknown = 42
    }

    public static class Application
    {
        public static string version => "1.0";
        public static string identifier => "com.example.game";
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string persistentDataPath => PlayerPrefs.DataDir;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => true;
        /// <summary>
        /// Always Android here, whatever the host; Unity reports the platform the player actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Always NotReachable in this stub, unlike Unity, which reports the device's current
        /// connection type.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                switch (c.Name.ToLowerInvariant())
                {
                    case "zh-cn": case "zh-sg": case "zh-hans": return SystemLanguage.ChineseSimplified;
                    case "zh-tw": case "zh-hk": case "zh-mo": case "zh-hant": return SystemLanguage.ChineseTraditional;
                }
                switch (c.TwoLetterISOLanguageName)
                {
                    case "af": return SystemLanguage.Afrikaans;
                    case "ar": return SystemLanguage.Arabic;
                    case "eu": return SystemLanguage.Basque;
                    case "be": return SystemLanguage.Belarusian;
                    case "bg": return SystemLanguage.Bulgarian;
                    case "ca": return SystemLanguage.Catalan;
                    case "zh": return SystemLanguage.Chinese;
                    case "cs": return SystemLanguage.Czech;
                    case "da": return SystemLanguage.Danish;
                    case "nl": return SystemLanguage.Dutch;
                    case "en": return SystemLanguage.English;
                    case "et": return SystemLanguage.Estonian;
                    case "fo": return SystemLanguage.Faroese;
                    case "fi": return SystemLanguage.Finnish;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "el": return SystemLanguage.Greek;
                    case "he": return SystemLanguage.Hebrew;
                    case "hu": return SystemLanguage.Hungarian;
                    case "is": return SystemLanguage.Icelandic;
                    case "id": return SystemLanguage.Indonesian;
                    case "it": return SystemLanguage.Italian;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "lv": return SystemLanguage.Latvian;
                    case "lt": return SystemLanguage.Lithuanian;
                    case "nb": case "nn": case "no": return SystemLanguage.Norwegian;
                    case "pl": return SystemLanguage.Polish;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ro": return SystemLanguage.Romanian;
                    case "ru": return SystemLanguage.Russian;
                    case "sr": case "hr": case "bs": return SystemLanguage.SerboCroatian;
                    case "sk": return SystemLanguage.Slovak;
                    case "sl": return SystemLanguage.Slovenian;
                    case "es": return SystemLanguage.Spanish;
                    case "sv": return SystemLanguage.Swedish;
                    case "th": return SystemLanguage.Thai;
                    case "tr": return SystemLanguage.Turkish;
                    case "uk": return SystemLanguage.Ukrainian;
                    case "vi": return SystemLanguage.Vietnamese;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// Only writes the URL to the console; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);

        /// <summary>
        /// Only sets a flag on Engine; Unity closes the player application.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }
}
