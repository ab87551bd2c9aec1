using System.Globalization;
using System.Collections.Generic;
using System.Text;
using log4net;
using System;
using DALVERO.SharedCore;

namespace DALVERO.Core {
	using UnityEngine;

	// A collection of locale utilities.
	public class LocaleManager {

		private static readonly ILog logger = LogManager.GetLogger (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		// Data

		private bool hasGoodNativeCulture = false;
		private CultureInfo 		_currentCulture 		= null;

		/// <summary>
		/// The table lives in a nested static class, so it is built on first use of LanguageCodes
		/// rather than when LocaleManager is first touched.
		/// </summary>
		static class Statics {
			// A list of the .NET Two-letter ISO Language codes
			public static Dictionary<int, string> LanguageCodes = new Dictionary<int, string> (EquatableComparer<int>.Default) {
				{ (int)SystemLanguage.Afrikaans, "af"}, 
				{ (int)SystemLanguage.Arabic, "ar"},
				{ (int)SystemLanguage.Basque, "eu"},
				{ (int)SystemLanguage.Belarusian, "be"},
				{ (int)SystemLanguage.Bulgarian, "bg"},
				{ (int)SystemLanguage.Catalan, "ca"},
				{ (int)SystemLanguage.Chinese, "zh" },
				{ (int)SystemLanguage.ChineseSimplified, "zh-Hans" },
				{ (int)SystemLanguage.ChineseTraditional, "zh-Hant" },
				{ (int)SystemLanguage.Czech, "cs" },
				{ (int)SystemLanguage.Danish, "da" },
				{ (int)SystemLanguage.Dutch, "nl" },
				{ (int)SystemLanguage.English, "en" },
				{ (int)SystemLanguage.Estonian, "et" },
				{ (int)SystemLanguage.Faroese, "fo" },
				{ (int)SystemLanguage.Finnish, "fi" },
				{ (int)SystemLanguage.French, "fr" },
				{ (int)SystemLanguage.German, "de" },
				{ (int)SystemLanguage.Greek, "el" },
				{ (int)SystemLanguage.Hebrew, "he" },
				{ (int)SystemLanguage.Hungarian, "hu" },
				{ (int)SystemLanguage.Icelandic, "is" },
				{ (int)SystemLanguage.Indonesian, "id" },
				{ (int)SystemLanguage.Italian, "it" },
				{ (int)SystemLanguage.Japanese, "ja" },
				{ (int)SystemLanguage.Korean, "ko" },
				{ (int)SystemLanguage.Latvian, "lv" },
				{ (int)SystemLanguage.Lithuanian, "lt" },
				{ (int)SystemLanguage.Norwegian, "no" },
				{ (int)SystemLanguage.Polish, "pl" },
				{ (int)SystemLanguage.Portuguese, "pt" },
				{ (int)SystemLanguage.Romanian, "ro" },
				{ (int)SystemLanguage.Russian, "ru" },
				{ (int)SystemLanguage.SerboCroatian, "sh" },
				{ (int)SystemLanguage.Slovak, "sk" },
				{ (int)SystemLanguage.Slovenian, "sl" },
				{ (int)SystemLanguage.Spanish, "es" },
				{ (int)SystemLanguage.Swedish, "sv" },
				{ (int)SystemLanguage.Thai, "th" },
				{ (int)SystemLanguage.Turkish, "tr" },
				{ (int)SystemLanguage.Ukrainian, "uk" },
				{ (int)SystemLanguage.Vietnamese, "vi" },
			};
		}

		// Convenience constant
		public static Dictionary<int, string> LanguageCodes {
			get { 
				return Statics.LanguageCodes;
			}
		}

		public CultureInfo CurrentCulture {
			get {
				if (_currentCulture == null) {
					InitializeCulture ();
				}
				return _currentCulture;
			}
			set {
				// Any assigned value is discarded. Assigning only clears the cache, so the next
				// read of CurrentCulture rebuilds it from the device.
				_currentCulture = null;
			}
		}

		private void InitializeCulture() {
			CultureInfo ci = null;

			ci = GetDeviceCulture ();

			// The fallback order is device locale, then the Unity system language, then the
			// process culture. Each step runs only if the previous one gave null.
			if (ci == null) {
				ci = GetLanguageCulture (Application.systemLanguage);
			}
			if (ci == null) {
				ci = CultureInfo.CurrentCulture;
			}

			// Ensure we have a "Non-Netural" culture
			_currentCulture = GetNonNeturalCulture (ci);
		}

		public CultureInfo GetDeviceCulture() {
			// Unity does not return the correct culture information for Android, so we cannot trust Application.systemLanguage

			var jcLocale = new AndroidJavaClass ("java/util/Locale");
			var joDefault = jcLocale.CallStatic<AndroidJavaObject>("getDefault");
			string language = joDefault.Call<string>("getLanguage", new object[]{});
			string country = joDefault.Call<string>("getCountry", new object[]{} );

			// Convert to .NET culture notation
			string code = CleanJavaLanguage (language);
			if(!string.IsNullOrEmpty (country)) {
				// When a country is present, the raw language plus country replaces the cleaned
				// code. For example, "en" and "US" become "en-US".
				code = language + '-' + country;
			}

			return FindInitialCulture (code);
		}

		public CultureInfo GetSpecificCulture(string cultureCode) {
			CultureInfo[] cultures = CultureInfo.GetCultures (CultureTypes.AllCultures);
			for (int i = 0; i < cultures.Length; i++) {
				if (cultures [i].Name == cultureCode) {
					return cultures[i];
				}
			}
			return null;
		}

		// Get the initial culture based on the language - this may be a generic
		// language (such as just "Serbian" or just "French")
		public CultureInfo GetLanguageCulture(SystemLanguage language) {

			// Unknown or unmapped languages return null, so InitializeCulture falls through to the
			// next source.
			if (language == SystemLanguage.Unknown || !LanguageCodes.ContainsKey((int)language)) {
				return null;
			}

			return GetLanguageCulture (LanguageCodes [(int)language]);
		}

		public CultureInfo GetLanguageCulture(string languageCode) { 

			// check the current culture info first
			if (CultureInfo.CurrentCulture != null) {
				// A current culture such as "fr-CA" is preferred for "fr", so the user's own
				// region is kept when it already matches the language.
				if (CultureInfo.CurrentCulture.Name == languageCode || CultureInfo.CurrentCulture.Name.StartsWith(languageCode + "-")) {
					return CultureInfo.CurrentCulture;
				}
			}

			// Get all of the local cultures
			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

			//find one that matches "languageCode" ("en", "es", "fr", etc)
			for(int i=0 ; i<cultures.Length ; ++i) {
				if (cultures [i].Name == languageCode) {
					return cultures[i];
				}
			}

			// At this point we've found nothing so we'll look for any other smaller version
			// of the language - such as "fr-CA" or "fr-FR" for "fr" or "es-MX" or "es-ES"
			// for "es"
			for(int i=0 ; i<cultures.Length ; ++i) {
				// This takes the first match in enumeration order, so which region wins for a bare
				// language depends on the runtime's culture list.
				if (cultures [i].Name.StartsWith(languageCode + '-')) {
					return cultures[i];
				}
			}
			
			//nothing was found
			return null;
		}

		// Unity uses the generic languages rather than the more specific related versions...
		// This function will look for a non-netural version of the culture
		public CultureInfo GetNonNeturalCulture(CultureInfo originalCulture) {

			// Null input maps to the invariant culture, so CurrentCulture is never left null.
			if(originalCulture == null) {
				return CultureInfo.InvariantCulture;
			}

			// Do we have any work to do?
			if (!originalCulture.IsNeutralCulture) {
				// Nope
				return originalCulture;
			}

			// Get all of the specific cultures (though this does exclude any non-language
			// cultures, which we want to exclude anyway).
			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);

			// Find a specific culture based on the two-letter language code
			string languageCode = originalCulture.TwoLetterISOLanguageName + '-';
			for(int i=0 ; i<cultures.Length ; ++i) {
				if (!cultures[i].IsNeutralCulture) {
					// The '-' suffix on languageCode stops "e" from matching "es-ES"; only names
					// of the form "xx-..." match.
					if (cultures[i].Name.StartsWith(languageCode)) {
						return cultures[i];
					}
				}
			}

			// We found nothing, so return the Invariant Culture
			return CultureInfo.InvariantCulture;
		}

		// ---------------------------------------------------------------------------------
		// Private Methods
		// ---------------------------------------------------------------------------------

		// HELPERS
		List<string> ParseLocales(string localeCodes) {

			List<string> splitCodes = new List<string>();

			// Null or empty input gives an empty list rather than a list holding one empty entry.
			if (string.IsNullOrEmpty(localeCodes)) {
				return splitCodes;
			}

			// Empty entries are kept, so "a,,b" yields three entries, the middle one empty.
			string[] splitString = localeCodes.Split(',');

			for (int i = 0; i < splitString.Length; i++) {
				splitCodes.Add (splitString [i]);
			}
			
			return splitCodes;
		}

		string GetCountryCode(string locale) {
			// Only the part after the last '-' is returned. "en-US" gives "US", "zh-Hans-CN" gives
			// "CN", and a code without '-' gives an empty string.
			int lastIndexOf = locale.LastIndexOf ('-');
			if (lastIndexOf < 0) {
				return string.Empty;
			} else {
				return locale.Substring (lastIndexOf + 1);
			}
		}


		//The Java Locale library gives the locale string in the form of:
		// ll_CC
		// where ll is the ISO language code, in lower case letters, and CC is the ISO
		// country code, in lower case letters.
		// However, .NET culture codes are in the form line:
		// ll-CC
		// ... where ll is the ISO language code, in lower case letters, and CC is the
		// country code, in the case as defined with its country (US is "US" while 
		// Great Britain is "GB")
		string CleanJavaLanguage(string languageString) {

			string cleanLanguage = string.Empty;

			if (languageString != null) {
				string[] components = languageString.Split ('_');
				if(components.Length > 0) {
					cleanLanguage = components [0];
				}
				if (components.Length > 1 && !string.IsNullOrEmpty(components[1])) {
					// The first letter of the second part is upper-cased and the rest lower-cased,
					// so "en_us" becomes "en-Us".
					cleanLanguage = cleanLanguage + '-' + components [1] [0].ToString ().ToUpperInvariant () + components [1].Substring (1).ToLowerInvariant ();
				}
			}

			return cleanLanguage;
		}

		CultureInfo FindInitialCulture(int lcid) {

			// An LCID of 0 is treated as no culture, so the caller can fall back.
			if (lcid == 0) {
				return null;
			}

			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);

			for (int i = 0; i < cultures.Length; i++) {
				if (cultures[i].LCID ==lcid) {
					// The flag is written only when a culture is found. A failed lookup leaves the
					// value from an earlier call.
					hasGoodNativeCulture = !cultures[i].IsNeutralCulture;
					return cultures[i];
				}
			}

			return null;
		}

		CultureInfo FindInitialCulture(string cultureCode) {

			if (string.IsNullOrEmpty(cultureCode)) {
				return null;
			}

			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

			for(int i=0 ; i<cultures.Length ; ++i) {
				if (cultures[i].Name == cultureCode) {
					// The flag is written only when a culture is found. A failed lookup leaves the
					// value from an earlier call.
					hasGoodNativeCulture = !cultures[i].IsNeutralCulture;
					return cultures[i];
				}
			}

			return null;
		}

		public void PrintCulturesShort() {
			StringBuilder localesString = new StringBuilder ();

			// Reading CurrentCulture here may trigger the full culture detection if nothing has
			// been cached yet.
			var loc = CurrentCulture.Name;
			// "good" means the culture came from an exact lookup that returned a specific culture.
			// "guess" covers every other path.
			localesString.Append("Current locale: " + loc + " (" + (hasGoodNativeCulture ? "good" : "guess") + "); all locales: ");
			bool first = true;

			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

			for (int i = 0; i < cultures.Length; i++) {
				// print as "language-CC"
				if (first) {
					first = false;
				} else {
					localesString.Append(", ");
				}
				localesString.Append(cultures[i].Name);
			}

			if (logger.IsInfoEnabled) {
				logger.Info (localesString.ToString ());
			}
		}
	}
}
