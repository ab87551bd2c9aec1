/*
 * Lets string-only callers set parameters on this object's Animator. Each setter takes one text
 * such as "speed, 2.5" and splits it into a parameter name and a value with ParseKeyValue. It then
 * converts the value and writes it to the Animator. Without an Animator the call only logs a
 * warning.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DALVERO.Core.Attributes;

namespace DALVERO.Core.UI
{
	public class AnimatorEventController : MonoBehaviour
	{
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Looked up with GetComponent on every access rather than cached.
        /// </summary>
        public Animator animator {
            get                                                 { return GetComponent<Animator>(); }
        }

        public void SetFloat(string values)
        {
            if (animator != null) {
                // Only the second part is read and further parts are ignored. Because commas split
                // too, a decimal comma such as "1,5" becomes two parts and sets 1.
                var parsed = ParseKeyValue(values, strs => {
                    if (strs.Length >= 2) {
                        float valFloat;
                        var valueString = strs[1].Trim();

                        // Parsing uses the current culture; unparsable text sets 0 rather than
                        // failing.
                        if (Single.TryParse(valueString, out valFloat))
                            return valFloat;
                        else
                            return 0;
                    }
                    else
                        return 0;
                });

                animator.SetFloat(parsed.Key, parsed.Value);
            }
            else if (logger.IsWarnEnabled) {
                logger.Warn(this.GetType().Name + " called SetFloat() on a GameObject without an animator component; doing nothing");
            }
        }

        public void SetInt(string values)
        {
            if (animator != null) {
                var parsed = ParseKeyValue(values, strs => {
                    if (strs.Length >= 2) {
                        int valInt;
                        var valueString = strs[1].Trim();

                        if (Int32.TryParse(valueString, out valInt))
                            return valInt;
                        else
                            return 0;
                    }
                    else
                        return 0;
                });

                animator.SetInteger(parsed.Key, parsed.Value);
            }
            else if (logger.IsWarnEnabled) {
                logger.Warn(this.GetType().Name + " called SetInt() on a GameObject without an animator component; doing nothing");
            }
        }

        public void SetBool(string values)
        {
            if (animator != null) {
                var parsed = ParseKeyValue(values, strs => {
                    if (strs.Length >= 2) {
                        bool valBool;
                        var valueString = strs[1].Trim();

                        // Boolean.TryParse accepts "true" or "false" in any letter case; anything
                        // else sets false.
                        if (Boolean.TryParse(valueString, out valBool))
                            return valBool;
                        else
                            return false;
                    }
                    else
                        return false;
                });

                animator.SetBool(parsed.Key, parsed.Value);
            }
            else if (logger.IsWarnEnabled) {
                logger.Warn(this.GetType().Name + " called SetInt() on a GameObject without an animator component; doing nothing");
            }
        }

        /// <summary>
        /// Splits on spaces and commas and drops the empty parts, so "speed, 2" gives ["speed", "2"].
        /// </summary>
        private KeyValuePair<string, T> ParseKeyValue<T>(string str, Func<string[], T> parseFunc)
        {
            if (str != null) {
                var strs        = str.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                // With null input or fewer than two parts, parseFunc is not called and the default
                // pair is returned: a null key and the type's default value.
                if (strs != null && strs.Length >= 2) {
                    var name    = strs[0].Trim();
                    var val     = parseFunc(strs);

                    return new KeyValuePair<string, T>(name, val);
                }
                else
                    return default(KeyValuePair<string, T>);
            }
            else
                return default(KeyValuePair<string, T>);
        }
	}
}
