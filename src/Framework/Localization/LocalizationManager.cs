using JsonFx.Json;
using LanleVan.Framework.Extensions;
using LanleVan.Framework.Log;
using LanleVan.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityObject = UnityEngine.Object;

namespace LanleVan.Framework.Localization {

    /// <summary>A singleton class for managing localized textual data.</summary>
    public class LocalizationManager {

        /// <summary>A delegate representing the signature of a LocalizationFilter function.</summary>
        public delegate string LocalizationFilter(string input);

        private const string _PathToLocalizationFolder = "Localization";
        private const string _DefaultLanguage = "en-us";        
        private const string _DefaultValue = "UNLOCALIZED_{0}_UNLOCALIZED";

        private static Notify Log = Notify.GetInstance(typeof(LocalizationManager));

        private static readonly LocalizationManager _instance = new LocalizationManager();

        public static readonly string OnLanguageChangedMessage = "LanguageChanged";

        /// <summary>The <see cref="LocalizationManager"/> singleton.</summary>
        public static LocalizationManager Instance
        {
            get { return _instance; }
        }

        /// <summary>Call this <see cref="LocalizationFilter"/> to filter localization keys before lookup occurs.</summary>
        /// <remarks>This should only be necessary for complex games with a few exceptional cases such as global switches.</remarks>
        public LocalizationFilter PreLocalizationFilter { get; set; }

        /// <summary>Call this <see cref="LocalizationFilter"/> to filter localized text before returned.</summary>
        /// <remarks>This should only be necessary for languages like Arabic and Hebrew.</remarks>
        public LocalizationFilter PostLocalizationFilter { get; set; }

        /// <summary>This property answers, what is the <see cref="LocalizationManager"/>'s current language?</summary>
        public string CurrentLanguage
        {
            get { return _currentLanguage; }
        }

        /// <summary>Whether the localized text database is used in addition to JSON text data.</summary>
        /// <remarks>Throws an exception if read before <see cref="SetLanguage"/>.</remarks>
        public bool UseDatabase
        {
            get
            {
                if (!_useDatabaseSet)
                {
                    throw new InvalidOperationException("Trying to access LocalizationManager.UseDatabase before it is set. Call SetLanguage first.");
                }
                return _useDatabase;
            }
            set
            {
                _useDatabaseSet = true;
                _useDatabase = value;
            }
        }

        private LocalizationManager()
        {
            _useDatabaseSet = false;
            IsReady = false;
            PreLocalizationFilter = DoNothingFilter;
            PostLocalizationFilter = DoNothingFilter;
        }

        /// <summary>Change the active localization to the new specified language and select whether or not to use the localized database.</summary>
        /// <param name="lang">Language code (such as "en-us").</param>
        /// <param name="useDatabase">True if the localized text database should be used in addition to JSON text data. (May impact performance.)</param>
        public void SetLanguage(string lang, bool useDatabase = false)
        {
            if (IsReady && _currentLanguage == lang)
            {
                Log.Warning(null, "Unnecessary SetLanguage Called.");
            }
            UseDatabase = useDatabase;

            if (useDatabase)
            {
                Log.Debug(null, "Using localization database.");
            }
            _currentLanguage = lang;
            string fullPath = PathUtil.CombineAssetPaths(_PathToLocalizationFolder, _currentLanguage);
            Load(fullPath);
        }

        /// <summary>Does the loaded JSON text data contain the specified key?</summary>
        /// <remarks>Throws an exception if called before <see cref="SetLanguage"/>.</remarks>
        public bool ContainsKey(string key)
        {
            if (_jsonData == null)
            {
                throw new InvalidOperationException("LocalizationManager not initialized. Call SetLanguage() first.");
            }
            return _jsonData.ContainsKey(key);
        }

        /// <summary>Get localization string with the specified key.</summary>
        /// <remarks>Throws an exception if called before <see cref="SetLanguage"/>.</remarks>
        public string GetValue(string key)
        {
            var filteredKey = PreLocalizationFilter(key);
            return GetValue(key, string.Format(_DefaultValue, filteredKey));
        }

        /// <summary>Get localization strings with the specified keys.</summary>
        /// <remarks>Throws an exception if called before <see cref="SetLanguage"/>.</remarks>
        public string[] GetValues(string[] keys)
        {
            var values = new string[keys.Length];
            for (var k = 0; k < keys.Length; k++)
            {
                values[k] = GetValue(keys[k]);
            }
            return values;
        }

        /// <summary>Get localization string with the specified key and format it with the provided arguments.</summary>
        /// <remarks>Throws an exception if called before <see cref="SetLanguage"/>.</remarks>
        public string GetValueFormatted(string key, params object[] args)
        {            
            return string.Format(GetValue(key), args);
        }

        /// <summary>Get localization string with the specified key and format it by replacing symbols in the string with the same name as in the replacement strings.</summary>
        /// <remarks>Throws an exception if called before <see cref="SetLanguage"/>.</remarks>
        public string GetValueFormattedByName(string key, object replacements)
        {
            return GetValue(key).FormatByName(replacements);
        }

        /// <summary>Get localization strings with the specified keys and format them by replacing symbols in the strings with the same name as in the replacement strings.</summary>
        /// <remarks>Throws an exception if called before <see cref="SetLanguage"/>.</remarks>
        public string[] GetValuesFormattedByName(string[] keys, object replacements)
        {
            var values = new string[keys.Length];
            for (var k = 0; k < keys.Length; k++)
            {
                values[k] = GetValueFormattedByName(keys[k], replacements);
            }
            return values;
        }
        
        /// <summary>Get value for a key with a custom default value.</summary>
        /// <param name="key">Name of the key</param>
        /// <param name="defaultValue">Default value of key if the key is not found</param>
        /// <returns></returns>
        /// <remarks>Throws an exception if called before <see cref="SetLanguage"/>.</remarks>
        public string GetValue(string key, string defaultValue)
        {
            if (_jsonData == null)
            {
                throw new InvalidOperationException("LocalizationManager not initialized. Call SetLanguage() first.");
            }
            key = PreLocalizationFilter(key);

            if (_jsonData.ContainsKey(key))
            {
                if (_jsonData[key] == null)
                {
                    return null;
                }

                var value = _jsonData[key].ToString();
                return FilterLocalizedText(value);
            }
            return defaultValue;
        }

        /// <summary>Get value for a GUID with a custom default value.</summary>
        /// <param name="key">The Guid to search for</param>
        /// <param name="defaultText">The default value to display if the key wasn't found</param>
        /// <returns></returns>
        /// <remarks>Throws an exception if called before <see cref="SetLanguage"/>.</remarks>
        public string GetValue(Guid key, string defaultText = _DefaultValue)
        {
            if (_keysToDisplayText == null)
            {
                throw new InvalidOperationException("LocalizationManager not initialized. Call SetLanguage() first.");
            }

            if (_keysToDisplayText.ContainsKey(key))
            {
                if (_keysToDisplayText[key] == null)
                {
                    return null;
                }

                var value = _keysToDisplayText[key];
                return FilterLocalizedText(value);
            }
            
            if (defaultText == _DefaultValue)
            {
                return string.Format(_DefaultValue, key.ToString());
            }

            return defaultText;
        }

        /// <summary>Filter text before it is displayed using current PostLocalizationFilter</summary>
        /// <param name="localizedText"></param>
        /// <returns></returns>
        public string FilterLocalizedText(string localizedText)
        {
            return PostLocalizationFilter(localizedText);            
        }

        /// <summary>
        /// <para>This function is a utility for editor tools that find localization keys and want to verify they are actually located in the loaded JSON data.</para>
        /// <para>This function is not recommended to be used in source code because it unloads and reloads data from the disk on each call.</para>
        /// </summary>
        public string EditorGetText(string fileName, string desiredKey)
        {
            if (!Application.isEditor)
            {
                throw new Exception("EditorGetText may only be used in the editor.");
            }

            var fullPath = PathUtil.CombineAssetPaths(_PathToLocalizationFolder, _DefaultLanguage, "JSONTextData", fileName);
            if (lastEditorFileName == fileName)   // reuse last parsed file data if we can
            {
                if (lastEditorFileData.ContainsKey(desiredKey))
                {
                    return lastEditorFileData[desiredKey];
                }
                Log.Warning(null, "EditorGetText: Unable to load key '{0}' from file {1}.", desiredKey, fullPath);
                return null;
            }

            var textAsset = Resources.Load(fullPath) as TextAsset;
            if (textAsset == null)
            {
                Log.Warning(null, "EditorGetText: Unable to load localization file {0}.", fullPath);
                return null;
            }
            var s = Utility.Utility.StripOutComments(textAsset.text);
            var reader = new JsonReader(s);
            lastEditorFileData = reader.Deserialize<Dictionary<string, string>>();
            lastEditorFileName = fileName;
            if (lastEditorFileData.ContainsKey(desiredKey))
            {
                return lastEditorFileData[desiredKey];
            }
            Log.Warning(textAsset, "EditorGetText: Unable to load value for key '{0}' from file {1}.", desiredKey, fullPath);
            return null;
        }

        private void Load(string folderPath)
        {
            IsReady = false;

            var sw = Stopwatch.StartNew();
            LoadJSONData(PathUtil.CombineAssetPaths(folderPath, "JSONTextData"));
            sw.Stop();
            Log.Debug(null, "Loading of JSON localization data took " + StringUtil.PrettyPrint(sw.Elapsed));

            if (UseDatabase)
            {
                sw.Reset();
                sw.Start();
                LoadLocalizedTextData(PathUtil.CombineAssetPaths(folderPath, "LocalizedTextData"));
                sw.Stop();
                Log.Debug(null, "Loading of LocalizedText database took " + StringUtil.PrettyPrint(sw.Elapsed));
            }            
            else if (_keysToDisplayText != null)
            {
                _keysToDisplayText.Clear();
            }

            IsReady = true;
        }

        private void LoadJSONData(string folderPath)
        {
            if (_jsonData == null)
            {
                _jsonData = new Dictionary<string, object>();
            }
            else
            {
                _jsonData.Clear();
            }

            UnityObject[] textAssets = Resources.LoadAll(folderPath, typeof(TextAsset));
            if (textAssets.Length == 0)
            {
                Log.Error(null, "Unable to load any localization TextAsset files at path: {0}", folderPath);
                return;
            }
            foreach (var obj in textAssets)
            {
                var textAsset = obj as TextAsset;

                var text = textAsset.text;  // save reference for use in exception handling
                try
                {
                    var s = Utility.Utility.StripOutComments(text);
                    var reader = new JsonReader(s);
                    var data = reader.Deserialize<Dictionary<string, string>>();

                    foreach (var kvp in data)
                    {
                        var key = kvp.Key;
                        var value = kvp.Value;
                        Log.Debug(obj, "Key:{0}, Value:{1}", key, value);

                        if (!_jsonData.ContainsKey(key))
                        {
                            _jsonData[key] = value;
                        }
                        else if (!string.Equals((string)_jsonData[key], value))
                        {
                            Log.Warning(obj, "Duplicate localization keys don't have the same value - Current: ({0},{1}), Existing: ({0},{2})", key, value, _jsonData[key]);
                        }
                    }
                }
                catch (JsonDeserializationException jde)
                {
                    int line;
                    int column;
                    jde.GetLineAndColumn(text, out line, out column);
                    Log.Error(null, "Error with Json deserialization (line {0}, column ~{1}) of file {2}", line, column, textAsset.name);
                    throw;
                }
                catch (Exception)
                {
                    Log.Warning(null, "Error loading Localization file {0}", textAsset.name);
                    throw;
                }
            }
        }

        private void LoadLocalizedTextData(string folderPath)
        {
            if (_keysToDisplayText == null)
            {
                _keysToDisplayText = new Dictionary<Guid, string>();
            }
            else
            {
                _keysToDisplayText.Clear();
            }

            UnityObject[] textLists = Resources.LoadAll(folderPath, typeof(LocalizationTextList));
            if (textLists.Length == 0)
            {
                Log.Error(null, "Unable to load any LocalizedTextList files at path: " + folderPath);
                return;
            }
            foreach (var obj in textLists)
            {
                var list = (LocalizationTextList)obj;

                for (var i = 0; i < list.Items.Length; i++)
                {
                    _keysToDisplayText[list.Items[i].guid] = list.Items[i].GetSourceText();
                }
            }
        }

        // Set by a call to SetLanguage
        private bool _useDatabaseSet;
        private bool _useDatabase;
        public bool IsReady;
        private string _currentLanguage;
        private Dictionary<string, object> _jsonData;
        private Dictionary<Guid, string> _keysToDisplayText;

        private Dictionary<string, string> lastEditorFileData;  // cached file data if a caller repeatedly calls EditorGetText with the same filename
        private string lastEditorFileName = string.Empty;

        private string DoNothingFilter(string input)
        {            
            return input;
        }
    }
}
