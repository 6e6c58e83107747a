// Stand-ins for PlayMaker (PlayMakerFSM, HutongGames.PlayMaker.Fsm), I2 Localization
// (I2.Loc.Language) and the QLM licence client (QLM.LicenseValidator). No state machines run here,
// the language comes from the current UI culture, and the licence client always refuses.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>Keeps the events it was sent; no state machine runs them.</summary>
public class PlayMakerFSM : MonoBehaviour
{
    public List<string> sentEvents = new List<string>();
    public void SendEvent(string eventName) { sentEvents.Add(eventName); }
}

namespace HutongGames.PlayMaker
{
    public class Fsm { }
}

namespace I2.Loc
{
    public static class Language
    {
        public static string GetLanguage()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "en" ? "English" : "French";
        }
    }
}

namespace QLM
{
    /// <summary>The licence server's client. No licence server can be reached here: it refuses every licence.</summary>
    public class LicenseValidator
    {
        public bool ValidateLicenseAtStartup(string computerName, ref bool isNetworkKey, ref string hashString)
        {
            isNetworkKey = false;
            hashString = " No licence server can be reached here: the licence is refused.";
            return false;
        }

        public void DeleteKeys() { }
    }
}
