/*
 * Holds one translation per language as public string fields and returns the text for the current
 * language, falling back to English when that text is empty. The current language is static state
 * shared by every entry, read from the OS on first use unless it was set earlier. FormatString and
 * the param-string methods post-process the returned text, for casing and for numbered
 * placeholders. The title-case format checks words against a static per-language set of minor
 * words, built lazily from the NonImportantStrings delegate. FindLocalized does the reverse
 * lookup, from text back to an entry, by scanning the entries held by EntryManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DALVERO.SharedCore.Attributes;
using System.Reflection;
using System.Text;
using System.Linq;
using DarkTonic.MasterAudio;
using DarkTonic;
using DALVERO.Core.UI;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
    [Serializable]
    [GenerateUnityWrapper(true)]
	public class LocalizedStringEntry : ManagedEntry, ITooltip, IDisplayName
	{
		/// <summary>
		/// Casing rules applied by FormatString; None, and any value without a case there, returns
		/// the text unchanged.
		/// </summary>
		public enum TextFormatOverride
		{
			None,
			CapitalizeEveryLetter,
			LowerCaseEveryLetter,
			CapitalizeFirstLettersOfEveryWord,
			CapitalizeFirstLastAndImportantWords,
			CapitalizeFirstLetterOnly
		}
		
        /// <summary>
        /// One field per language, named exactly after its SystemLanguage member so
        /// GetLanguageFieldInfos can find it by name; renaming a field hides it from that lookup.
        /// Empty means untranslated.
        /// </summary>
        public string Afrikaans = string.Empty;
        public string Arabic = string.Empty;
        public string Basque = string.Empty;
        public string Belarusian = string.Empty;
        public string Bulgarian = string.Empty;
        public string Catalan = string.Empty;
        public string Czech = string.Empty;
        public string Danish = string.Empty;
        public string Dutch = string.Empty;
        /// <summary>
        /// Returned for every language without a field of its own, and by GetLocalizedString()
        /// whenever the current language's text is null or empty.
        /// </summary>
        public string English = string.Empty;
        public string Estonian = string.Empty;
        public string Faroese = string.Empty;
        public string Finnish = string.Empty;
        public string French = string.Empty;
        public string German = string.Empty;
        public string Greek = string.Empty;
        public string Hebrew = string.Empty;
        public string Hungarian = string.Empty;
        public string Icelandic = string.Empty;
        public string Indonesian = string.Empty;
        public string Italian = string.Empty;
        public string Japanese = string.Empty;
        public string Korean = string.Empty;
        public string Latvian = string.Empty;
        public string Lithuanian = string.Empty;
        public string Norwegian = string.Empty;
        public string Polish = string.Empty;
        public string Portuguese = string.Empty;
        public string Romanian = string.Empty;
        public string Russian = string.Empty;
        public string SerboCroatian = string.Empty;
        public string Slovak = string.Empty;
        public string Slovenian = string.Empty;
        public string Spanish = string.Empty;
        public string Swedish = string.Empty;
        public string Thai = string.Empty;
        public string Turkish = string.Empty;
        public string Ukrainian = string.Empty;
        public string Vietnamese = string.Empty;
        /// <summary>
        /// Serves both SystemLanguage.Chinese and SystemLanguage.ChineseSimplified in the get and
        /// set switches and in CurrentLanguage.
        /// </summary>
        public string ChineseSimplified = string.Empty;
        public string ChineseTraditional = string.Empty;

		/// <summary>
		/// Shared by every entry; only meaningful once isCurrentLanguageInitialized is true.
		/// </summary>
		static SystemLanguage _currentLanguage;
		
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		static bool isCurrentLanguageInitialized = false;
		/// <summary>
		/// Read lazily from the OS language on first use, unless it was set before.
		/// </summary>
		public static SystemLanguage CurrentLanguage
		{
			get
			{
				if(!isCurrentLanguageInitialized)
				{
					// The OS may report plain Chinese, which has no field of its own, so it is
					// stored as ChineseSimplified; other languages without a field will later read
					// English.
					if(Application.systemLanguage == SystemLanguage.Chinese)
						_currentLanguage = SystemLanguage.ChineseSimplified;
					else
						_currentLanguage = Application.systemLanguage;

					isCurrentLanguageInitialized = true;
				}
				
				return _currentLanguage;
			}
			// Setting also marks the value initialized, so a value assigned before the first read
			// means the OS language is never consulted.
			set
			{
				_currentLanguage = value;
				isCurrentLanguageInitialized = true;
			}
		}

		/// <summary>
		/// Per language, the translated minor words that title case keeps lower-case. Filled lazily
		/// by IsStringImportant; set to null by ClearImportantStringCache() and rebuilt on next
		/// use.
		/// </summary>
		protected static Dictionary<SystemLanguage, HashSet<string>> _nonImportantStringCache = new Dictionary<SystemLanguage, HashSet<string>>();
        public string DisplayName
        {
            get
            {
                // Text in the current language, or English when that is empty; Tooltip returns the
                // same text.
                return GetLocalizedString();
            }
        }

        public string Tooltip
        {
            get
            {
                return GetLocalizedString();
            }
        }

		/// <summary>
		/// value_ must not be null for any format but None, since every other branch reads its
		/// length or calls a string method on it. language_ only matters for the title-case branch,
		/// where it picks the minor-word set.
		/// </summary>
		public static string FormatString(string value_, TextFormatOverride format_, SystemLanguage language_)
		{
			switch(format_)
			{
				default:
					return value_;
				case TextFormatOverride.CapitalizeEveryLetter:
					return (value_.ToUpper());
				// Title case that leaves listed minor words lower-case, except the first and the
				// last word. The separators stay, so "the end-game" becomes "The End-Game".
				case TextFormatOverride.CapitalizeFirstLastAndImportantWords:
				{
					StringBuilder result = new StringBuilder(value_.Length);

					if(value_.Length > 0)
					{
						// Every separator char splits, so two in a row give an empty word: "a, b"
						// becomes ["a", "", "b"]. Empty words add nothing themselves but still let
						// their separator be copied below.
						string[] words = value_.Split(new char[]{' ', ',', '.', '"', '\'', '|', '-', '_', '(', ')'});
						int separatorIdx = 0;
						if(words != null)
						{
							for(int wordsIdx = 0; wordsIdx < words.Length; wordsIdx++)
							{
								if(words[wordsIdx] != null)
								{
									StringBuilder capitalizedWord = new StringBuilder(words[wordsIdx].Length);

									// The word is matched as written and the set uses the default
									// case-sensitive comparer, so "The" is capitalised even when
									// only "the" is listed.
									if(wordsIdx == 0 || wordsIdx == words.Length - 1 || IsStringImportant(words[wordsIdx], language_))
									{
										for(int i = 0; i < words[wordsIdx].Length; i++)
										{
											capitalizedWord.Append((i == 0 ? Char.ToUpper(words[wordsIdx][i]) : Char.ToLower(words[wordsIdx][i])));
										}
										result.Append(capitalizedWord.ToString());
									}
									else
										result.Append(words[wordsIdx].ToLower());

									// separatorIdx walks value_ in step with the words: after a
									// word it points at the char that ended it, which is copied
									// and skipped. For "the end-game": "the" moves it to 3, copies
									// ' ', goes to 4; "end" to 7, copies '-', 8; "game" reaches
									// 12, the length, so nothing more is appended.
									separatorIdx += words[wordsIdx].Length;
									if(separatorIdx < value_.Length)
										result.Append(value_[separatorIdx++]);
								}
							}
						}
					}

					return result.ToString();
				}
				case TextFormatOverride.CapitalizeFirstLetterOnly:
				{
					StringBuilder result = new StringBuilder(value_.Length);
					for(int i = 0; i < value_.Length; i++)
					{
						// Only the first char is upper-cased and all others lower-cased: "hELLO
						// World" gives "Hello world".
						result.Append((i == 0 ? Char.ToUpper(value_[i]) : Char.ToLower(value_[i])));
					}

					return result.ToString();
				}
				case TextFormatOverride.CapitalizeFirstLettersOfEveryWord:
				{
					StringBuilder result = new StringBuilder(value_.Length);
					for(int i = 0; i < value_.Length; i++)
					{
						// Only a space starts a new word, so "hello-WORLD foo" gives "Hello-world
						// Foo".
						result.Append((i == 0 || value_[i - 1] == ' ' ? Char.ToUpper(value_[i]) : Char.ToLower(value_[i])));
					}

					return result.ToString();
				}
				case TextFormatOverride.LowerCaseEveryLetter:
					return value_.ToLower();
			}
		}

		/// <summary>
		/// Drops the minor-word sets for all languages; IsStringImportant recreates the dictionary
		/// and refills each language on its next call, so changes behind NonImportantStrings then
		/// take effect.
		/// </summary>
		public void ClearImportantStringCache ()
		{
			_nonImportantStringCache = null;
		}

		/// <summary>
		/// Drops only the listed languages' sets; languages not in the cache are ignored, and a
		/// null cache stays null.
		/// </summary>
		public void ClearImportantStringCache (params SystemLanguage[] languages_)
		{
			foreach(var language in languages_) 
			{
				if (_nonImportantStringCache != null && _nonImportantStringCache.ContainsKey (language)) 
				{
					_nonImportantStringCache.Remove (language);
				}
			}
		}

		/// <summary>
		/// Returns true unless value_ is one of the minor words for language_. The first call for a
		/// language invokes NonImportantStrings, which must be assigned by then or the call throws
		/// NullReferenceException, and stores each entry's raw text in that language; later calls
		/// only look the word up.
		/// </summary>
		public static bool IsStringImportant(string value_, SystemLanguage language_)
		{
			if(_nonImportantStringCache == null)
				_nonImportantStringCache = new Dictionary<SystemLanguage, HashSet<string>>();

			if(!_nonImportantStringCache.ContainsKey(language_))
			{
				_nonImportantStringCache.Add(language_, new HashSet<string>());
				foreach(var nonImportantStringEntry in NonImportantStrings())
				{
					// Raw field text with no English fallback, so an entry untranslated in this
					// language adds an empty string to the set.
					_nonImportantStringCache[language_].Add(nonImportantStringEntry.GetLocalizedString(language_));
				}
			}

			return (!_nonImportantStringCache[language_].Contains(value_));
		}

		/// <summary>
		/// Supplies the entries whose text counts as minor words for title case; read once per
		/// language until the cache is cleared.
		/// </summary>
		public static Func<IEnumerable<LocalizedStringEntry>> NonImportantStrings { get; set; }

		/// <summary>
		/// Keys ignore case under the invariant culture, so "Sword" and "sword" share one slot per
		/// language.
		/// </summary>
		protected static readonly Dictionary<string, Dictionary<SystemLanguage, LocalizedStringEntry>> searchCache = new Dictionary<string, Dictionary<SystemLanguage, LocalizedStringEntry>>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>
		/// Linear search: the first entry from EntryManager whose text in rawStringLanguage equals
		/// rawString under stringComparison wins, and additionalEntriesToCompare is scanned only
		/// when none matched. Every call stores its result, null included, in searchCache under
		/// rawString and the language.
		/// </summary>
		public static LocalizedStringEntry FindLocalized(string rawString, SystemLanguage rawStringLanguage = SystemLanguage.English, StringComparison stringComparison = StringComparison.InvariantCultureIgnoreCase, IEnumerable<LocalizedStringEntry> additionalEntriesToCompare = null)
		{
			LocalizedStringEntry foundEntry = null;

			var allEntries = EntryManager.instance.GetAll<LocalizedStringEntry>();

			foreach(var entry in allEntries)
			{
				// Compares the raw field, not the English fallback, so an entry empty in
				// rawStringLanguage matches only an empty rawString; for a language without a
				// field the English text is compared.
				if(String.Equals(entry.GetLocalizedString(rawStringLanguage), rawString, stringComparison))
				{
					foundEntry = entry;
					break;
				}
			}

			if(foundEntry == null && additionalEntriesToCompare != null)
			{
				foreach(var entry in additionalEntriesToCompare)
				{
					if(String.Equals(entry.GetLocalizedString(rawStringLanguage), rawString, stringComparison))
					{
						foundEntry = entry;
						break;
					}
				}
			}

			if(!searchCache.ContainsKey(rawString))
				searchCache[rawString] = new Dictionary<SystemLanguage, LocalizedStringEntry>();

			searchCache[rawString][rawStringLanguage] = foundEntry;

			return foundEntry;
		}

		/// <summary>
		/// Because languages without a field read English, for them this reports whether English is
		/// filled.
		/// </summary>
		public bool IsLocalizedForLanguage(SystemLanguage language)
		{
			return (!string.IsNullOrEmpty(GetLocalizedString(language)));
		}

		/// <summary>
		/// Falls back to English when the current language's field is null or empty, unlike
		/// GetLocalizedString(language), which returns the raw field.
		/// </summary>
		public string GetLocalizedString()
		{
			var currentLanguageString = GetLocalizedString(CurrentLanguage);
			if (String.IsNullOrEmpty(currentLanguageString))
			{
				currentLanguageString = English;
			}

			return currentLanguageString;
		}

		/// <summary>
		/// Formats the raw field with no English fallback, so an untranslated language formats an
		/// empty string.
		/// </summary>
		public string GetLocalizedString(SystemLanguage language, TextFormatOverride formatOverride)
		{
			return(FormatString(GetLocalizedString(language), formatOverride, language));
		}

		/// <summary>
		/// Plain Chinese reads ChineseSimplified; any language with no case here, such as Unknown,
		/// reads English.
		/// </summary>
		public string GetLocalizedString(SystemLanguage language)
		{
			switch (language)
			{
				case SystemLanguage.Afrikaans:
					return Afrikaans;
				case SystemLanguage.Arabic:
					return Arabic;
				case SystemLanguage.Basque:
					return Basque;
				case SystemLanguage.Belarusian:
					return Belarusian;
				case SystemLanguage.Bulgarian:
					return Bulgarian;
				case SystemLanguage.Catalan:
					return Catalan;
				case SystemLanguage.Chinese:
					return ChineseSimplified;
				case SystemLanguage.ChineseSimplified:
					return ChineseSimplified;
				case SystemLanguage.ChineseTraditional:
					return ChineseTraditional;
				case SystemLanguage.Czech:
					return Czech;
				case SystemLanguage.Danish:
					return Danish;
				case SystemLanguage.Dutch:
					return Dutch;
				case SystemLanguage.English:
					return English;
				case SystemLanguage.Estonian:
					return Estonian;
				case SystemLanguage.Faroese:
					return Faroese;
				case SystemLanguage.Finnish:
					return Finnish;
				case SystemLanguage.French:
					return French;
				case SystemLanguage.German:
					return German;
				case SystemLanguage.Greek:
					return Greek;
				case SystemLanguage.Hebrew:
					return Hebrew;
				case SystemLanguage.Hungarian:
					return Hungarian;
				case SystemLanguage.Icelandic:
					return Icelandic;
				case SystemLanguage.Indonesian:
					return Indonesian;
				case SystemLanguage.Italian:
					return Italian;
				case SystemLanguage.Japanese:
					return Japanese;
				case SystemLanguage.Korean:
					return Korean;
				case SystemLanguage.Latvian:
					return Latvian;
				case SystemLanguage.Lithuanian:
					return Lithuanian;
				case SystemLanguage.Norwegian:
					return Norwegian;
				case SystemLanguage.Polish:
					return Polish;
				case SystemLanguage.Portuguese:
					return Portuguese;
				case SystemLanguage.Romanian:
					return Romanian;
				case SystemLanguage.Russian:
					return Russian;
				case SystemLanguage.SerboCroatian:
					return SerboCroatian;
				case SystemLanguage.Slovak:
					return Slovak;
				case SystemLanguage.Slovenian:
					return Slovenian;
				case SystemLanguage.Spanish:
					return Spanish;
				case SystemLanguage.Swedish:
					return Swedish;
				case SystemLanguage.Thai:
					return Thai;
				case SystemLanguage.Turkish:
					return Turkish;
				case SystemLanguage.Ukrainian:
					return Ukrainian;
				case SystemLanguage.Vietnamese:
					return Vietnamese;
				default:
					return English;
			}
		}

		/// <summary>
		/// Mirrors the getter: Chinese writes ChineseSimplified, and any language without a field
		/// overwrites English.
		/// </summary>
		public void SetLocalizedString(SystemLanguage language, string value)
		{
			switch (language)
			{
			case SystemLanguage.Afrikaans:
				Afrikaans = value;
				break;
			case SystemLanguage.Arabic:
				Arabic = value;
				break;
			case SystemLanguage.Basque:
				Basque = value;
				break;
			case SystemLanguage.Belarusian:
				Belarusian = value;
				break;
			case SystemLanguage.Bulgarian:
				Bulgarian = value;
				break;
			case SystemLanguage.Catalan:
				Catalan = value;
				break;
			case SystemLanguage.Chinese:
				ChineseSimplified = value;
				break;
			case SystemLanguage.ChineseSimplified:
				ChineseSimplified = value;
				break;
			case SystemLanguage.ChineseTraditional:
				ChineseTraditional = value;
				break;
			case SystemLanguage.Czech:
				Czech = value;
				break;
			case SystemLanguage.Danish:
				Danish = value;
				break;
			case SystemLanguage.Dutch:
				Dutch = value;
				break;
			case SystemLanguage.English:
				English = value;
				break;
			case SystemLanguage.Estonian:
				Estonian = value;
				break;
			case SystemLanguage.Faroese:
				Faroese = value;
				break;
			case SystemLanguage.Finnish:
				Finnish = value;
				break;
			case SystemLanguage.French:
				French = value;
				break;
			case SystemLanguage.German:
				German = value;
				break;
			case SystemLanguage.Greek:
				Greek = value;
				break;
			case SystemLanguage.Hebrew:
				Hebrew = value;
				break;
			case SystemLanguage.Hungarian:
				Hungarian = value;
				break;
			case SystemLanguage.Icelandic:
				Icelandic = value;
				break;
			case SystemLanguage.Indonesian:
				Indonesian = value;
				break;
			case SystemLanguage.Italian:
				Italian = value;
				break;
			case SystemLanguage.Japanese:
				Japanese = value;
				break;
			case SystemLanguage.Korean:
				Korean = value;
				break;
			case SystemLanguage.Latvian:
				Latvian = value;
				break;
			case SystemLanguage.Lithuanian:
				Lithuanian = value;
				break;
			case SystemLanguage.Norwegian:
				Norwegian = value;
				break;
			case SystemLanguage.Polish:
				Polish = value;
				break;
			case SystemLanguage.Portuguese:
				Portuguese = value;
				break;
			case SystemLanguage.Romanian:
				Romanian = value;
				break;
			case SystemLanguage.Russian:
				Russian = value;
				break;
			case SystemLanguage.SerboCroatian:
				SerboCroatian = value;
				break;
			case SystemLanguage.Slovak:
				Slovak = value;
				break;
			case SystemLanguage.Slovenian:
				Slovenian = value;
				break;
			case SystemLanguage.Spanish:
				Spanish = value;
				break;
			case SystemLanguage.Swedish:
				Swedish = value;
				break;
			case SystemLanguage.Thai:
				Thai = value;
				break;
			case SystemLanguage.Turkish:
				Turkish = value;
				break;
			case SystemLanguage.Ukrainian:
				Ukrainian = value;
				break;
			case SystemLanguage.Vietnamese:
				Vietnamese = value;
				break;
			default:
				English = value;
				break;
			}
		}
		
		/// <summary>
		/// Parses the name ignoring case, so "french" works; Enum.Parse throws ArgumentException
		/// for an unknown name and ArgumentNullException for null.
		/// </summary>
		public string GetLocalizedString(string language)
		{
			SystemLanguage systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language, true);
			
			return GetLocalizedString(systemLanguage);
		}
		
		/// <summary>
		/// Same parsing and exceptions as the string getter above.
		/// </summary>
		public void SetLocalizedString(string language, string stringValue)
		{
			SystemLanguage systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language, true);
			
			SetLocalizedString(systemLanguage, stringValue);
		}

		/// <summary>
		/// Resolves the references through Util.As and turns them into strings through
		/// Util.GetLocalizedStrings; if either step gives null, the plain text is returned with its
		/// placeholders left in.
		/// </summary>
		public string GetLocalizedParamString(params SharedCore.ManagedEntryRef[] arguments)
        {
			if(arguments != null)
			{
				var localEntryArguments = Util.As<LocalizedStringEntry>(arguments);

				if(localEntryArguments != null)
				{
		            var argumentStrings = Util.GetLocalizedStrings(localEntryArguments);
		            if (argumentStrings != null)
		                return GetLocalizedParamString(argumentStrings.GetEnumerator());
				}
			}

			return GetLocalizedString();
        }

        /// <summary>
        /// A null array returns the plain text; otherwise each entry's string fills the placeholder
        /// at its position.
        /// </summary>
        public string GetLocalizedParamString(params LocalizedStringEntry[] arguments)
        {
			if(arguments != null)
	            return GetLocalizedParamString(Util.GetLocalizedStrings(arguments).GetEnumerator());
			else
				return GetLocalizedString();
        }
		
		public string GetLocalizedParamString(params string[] arguments)
		{
			// The cast gives the generic IEnumerator<string>; an array's own GetEnumerator is
			// non-generic.
			if(arguments != null)
				return GetLocalizedParamString(((IEnumerable<string>)arguments).GetEnumerator());
			else
				return GetLocalizedString();
		}
		
		/// <summary>
		/// Replaces {0}, {1}, ... in the current-language text (English if that is empty) with the
		/// arguments in order, each placeholder at every occurrence. "Deal {0} to {1}" with ["5",
		/// "foes"] gives "Deal 5 to foes"; placeholders without an argument stay, and extra
		/// arguments are ignored.
		/// </summary>
		public string GetLocalizedParamString(IEnumerator<string> arguments)
		{
			var currentLanguageString = GetLocalizedString(CurrentLanguage);
			if (String.IsNullOrEmpty(currentLanguageString))
			{
				currentLanguageString = English;
			}
			
			if(arguments != null)
			{
				int index=0;
				while (arguments.MoveNext())
				{
					// Replacement runs one index at a time, so an argument containing "{1}" is
					// itself replaced when index 1 is processed; a null argument removes its
					// placeholder.
					currentLanguageString = currentLanguageString.Replace("{" + index +"}", arguments.Current);
					++index;
				}
			}
			
			return currentLanguageString;
		}

		/// <summary>
		/// Returns the public fields whose names match a SystemLanguage member, in enum value
		/// order. Members with no field, such as Chinese, are skipped, and the Contains check keeps
		/// a field once if two enum values resolve to the same name.
		/// </summary>
		public static List<FieldInfo> GetLanguageFieldInfos()
		{
			var fieldInfos = new List<FieldInfo>();

            var type = typeof(LocalizedStringEntry);
			foreach (SystemLanguage language in Enum.GetValues(typeof(SystemLanguage)))
			{
				FieldInfo fieldInfo = null;
				fieldInfo = type.GetField(language.ToString());

				if(fieldInfo != null && !fieldInfos.Contains(fieldInfo))
				{
					fieldInfos.Add(fieldInfo);
				}
			}

			return fieldInfos;
		}

		/// <summary>
		/// Shows the current-language text, so logs and string concatenation follow
		/// CurrentLanguage.
		/// </summary>
		public override string ToString()
		{
			return GetLocalizedString();
		}
	}
}
