/*
 * Translates UI Text contents through a static table whose keys are English strings and whose
 * values list translations in the same order as the language codes in LanguageList. GetStr finds
 * the first table entry whose key or translation matches the text, either fully or as a substring,
 * and swaps that part for the form of the language saved in PlayerPrefs. Each enabled component
 * registers its refresh in a shared callback list, so ChangeLanguage saves the new code and
 * retranslates every enabled Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets {
	[RequireComponent(typeof(Text))]
	public class Language: MonoBehaviour {

		public static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> LanguageDictionary = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();

		public bool AllMatch = false;

		//默认为6：简体中文
		public static System.Collections.Generic.List<int > LanguageList = new System.Collections.Generic.List<int>{6};


		/// <summary>
		/// 比较str是否包含key，若包含返回true，并返回str在key中的起始点
		/// </summary>
		/// <returns><c>true</c>, if compare was ed, <c>false</c> otherwise.</returns>
		/// <param name="key">Key.</param>
		/// <param name="str">String.</param>
		/// <param name="begin">Begin.</param>
		public static bool Compare(string key, string str, out int begin, out int end) {
			// Uses the comparison-aware Contains from StringExtensions; begin is the first
			// occurrence, so only that one is replaced. Example: key "Save file" and str "save"
			// give begin 0, end 4.
			if(key.Contains(str, System.StringComparison.InvariantCultureIgnoreCase)) {
				begin = key.IndexOf(str, System.StringComparison.InvariantCultureIgnoreCase);
				end = begin + str.Length;
				return true;
			}
			begin = -1;
			end = -1;
			return false;
		}

		/// <summary>
		/// 查找language是否包含key，若包含返回true，并返回language表及具体下标
		/// </summary>
		/// <returns><c>true</c>, if language was found, <c>false</c> otherwise.</returns>
		/// <param name="key">Key.</param>
		/// <param name="languageList">Language list.</param>
		/// <param name="begin">Begin.</param>
		public static bool FindLanguage(string key, bool allMatch, out System.Collections.Generic.List<string> languageList, out string english, out int begin, out int end) {
			// Entries are scanned in dictionary order and the first hit wins; translations are
			// searched as well as keys, so text already shown in one language can be found again
			// and switched to another.
			foreach(System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<string>> kvp in Language.LanguageDictionary) {
				english = kvp.Key;
				languageList = kvp.Value;
				if(allMatch) {
					begin = -1;
					end = -1;
					if(key.Equals(english, System.StringComparison.InvariantCultureIgnoreCase))
						return true;
					foreach(string language in languageList) {
						begin = -1;
						end = -1;
						if(key.Equals(language, System.StringComparison.InvariantCultureIgnoreCase))
							return true;
					}
				}
				else {
					if(Language.Compare(key, english, out begin, out end)) {
						return true;
					}
					foreach(string language in languageList) {
						if(Language.Compare(key, language, out begin, out end))
							return true;
					}
				}
			}
			languageList = null;
			english = null;
			begin = -1;
			end = -1;
			return false;
		}
		/// <summary>
		/// 获取对应语言key。key首先寻找languageList，若其中包含key，则将key中的english替换为当前语言既是返回结果。
		/// 若没有languageList，返回key
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="key">Key.</param>
		public static string GetStr(string key, bool allMatch = false) {
			System.Collections.Generic.List<string> languageList;
			string english;
			int begin, end;
			if(!Language.FindLanguage(key, allMatch, out languageList, out english, out begin, out end))
				return key;
			// A stored 0 (nothing saved yet) falls back to 6, and code 10 uses the table key
			// itself. Example: table {"Save": ["保存"]}, LanguageList {6}, code 6 and key "Save
			// file" give "保存 file".
			int curLanguage = PlayerPrefs.GetInt("language");
			if(curLanguage == 0)
				curLanguage = 6;
			string result;
			if(curLanguage == 10) {
				if(begin == -1)
					return english;
				result = key.Substring(0, begin) + english + key.Substring(end);
			}
			else {
				int languageIndex = Language.LanguageList.IndexOf(curLanguage);
				// A code missing from LanguageList, or a row shorter than that list, leaves the
				// text unchanged.
				if(languageIndex == -1 || languageIndex >= languageList.Count)
					return key;

				if(begin == -1)
					return languageList[languageIndex];
				result = key.Substring(0, begin) + languageList[languageIndex] + key.Substring(end);
			}

			return result;
		}

		private static readonly System.Collections.Generic.List<System.Action> CallbackList = new System.Collections.Generic.List<System.Action>();

		public static void ChangeLanguage(int language) {
			PlayerPrefs.SetInt("language", language);
			foreach(var callback in CallbackList) {
				callback();
			}
		}

        public void Awake() {
            this.OnTextUpdate();
        }

        public void OnEnable() {
			// Awake and OnEnable both refresh; the second pass matches the already translated text
			// and writes it only if it differs.
			CallbackList.Add(this.OnTextUpdate);
			this.OnTextUpdate();
		}

		public void OnDisable() {
			// Removing the callback keeps ChangeLanguage from touching disabled components.
			CallbackList.Remove(this.OnTextUpdate);
		}

        public void OnTextUpdate() {
            Text t = this.GetComponent<Text>();
            string str=Language.GetStr(t.text, this.AllMatch);
            if (t.text != str)
            {
                t.text = str;
            }
        }
    }
}
