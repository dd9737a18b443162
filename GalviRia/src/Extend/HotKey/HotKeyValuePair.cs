/*
 * Describes a hotkey choice as an optional modifier set, an optional key and a display label, and
 * builds the lists of choices. The lists are: Ctrl+Shift with the digits 0–9, Ctrl+Shift with the
 * letters A–Z, four modifier-only combinations, and an empty entry. ToString returns the label for
 * display in list controls. Equals compares only Key and Modifiers and ignores the label.
 */
using GalviRia.Util;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GalviRia.Extend.HotKey
{
    /// <summary>
    /// 热键键值对
    /// </summary>
    public class HotKeyValuePair
    {
        public HotKeyValuePair(string desc,
            KeyModifiers? modifiers = null,
            Keys? key = null)
        {
            this.Key = key;
            this.Modifiers = modifiers;
            this.Desc = desc;
        }

        public KeyModifiers? Modifiers { set; get; }

        public Keys? Key { set; get; }

        /// <summary>
        /// 热键描述
        /// </summary>
        public string Desc { set; get; }

        public override string ToString()
        {
            return Desc;
        }

        // 通过 D0到D9获取0到9的数字
        public static List<HotKeyValuePair> GetD1ToD9()
        {
            List<HotKeyValuePair> keys = new List<HotKeyValuePair>();

            // (Keys)48 to (Keys)57 are Keys.D0 to Keys.D9, and the label drops the D, so D7
            // becomes "7".
            for (int i = 48; i <= 57; i++)
            {
                var key = (Keys)i;
                keys.Add(new HotKeyValuePair(key.ToString().Replace("D", ""), KeyModifiers.Ctrl | KeyModifiers.Shift, key));
            }
            return keys;
        }

        /// <summary>
        /// 获取A到Z的字母
        /// </summary>
        /// <returns></returns>
        public static List<HotKeyValuePair> GetAToZ()
        {
            List<HotKeyValuePair> keys = new List<HotKeyValuePair>();

            // (Keys)65 to (Keys)90 are Keys.A to Keys.Z, whose enum names are already the letter.
            for (int i = 65; i <= 90; i++)
            {
                var key = (Keys)i;
                keys.Add(new HotKeyValuePair(key.ToString(),
                  KeyModifiers.Ctrl | KeyModifiers.Shift,
                  key));
            }
            return keys;
        }

        public static List<HotKeyValuePair> GetCombines()
        {
            List<HotKeyValuePair> keys = new List<HotKeyValuePair>();

            // Key is null here, so each entry stands for modifiers alone.
            keys.Add(new HotKeyValuePair("Ctrl+Alt", KeyModifiers.Alt | KeyModifiers.Ctrl, null));
            keys.Add(new HotKeyValuePair("Alt+Shifht", KeyModifiers.Alt | KeyModifiers.Shift, null));
            keys.Add(new HotKeyValuePair("Ctrl+Shift", KeyModifiers.Ctrl | KeyModifiers.Shift, null));
            keys.Add(new HotKeyValuePair("Ctrl+Alt+Shift", KeyModifiers.Ctrl | KeyModifiers.Alt | KeyModifiers.Shift, null));
            return keys;
        }

        public static HotKeyValuePair GetEmpty()
        {
            // Both Modifiers and Key are null, so this equals any other pair with nothing set,
            // whatever its label.
            return new HotKeyValuePair("无");
        }


        public override bool Equals(object obj)
        {
            if (obj is HotKeyValuePair pair)
            {
                // Nullable comparison: two nulls are equal and null never equals a value, so
                // Ctrl+Shift with no key differs from Ctrl+Shift+A.
                if (pair.Key == Key && pair.Modifiers == Modifiers)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
