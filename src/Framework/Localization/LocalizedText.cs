using System;
using UnityEngine;

namespace LanleVan.Framework.Localization {

    /// <summary>An instance of localized text.</summary>
    [Serializable]
    public class LocalizedText : ScriptableObject, ISerializationCallbackReceiver {

        /// <summary>A reference to globally unique id of this localized text instance. Initialized lazily and saved at the end of editor scenes that use it.</summary>
        public Guid guid;

        /// <summary>Contains the guid in a non-Guid format so that it can be serialized by Unity's serializer.</summary>
        [SerializeField]
        private string guidAsString;

        [SerializeField]
        private string _text;

        /// <summary>Creates an instance of a localized text.</summary>
        /// <param name="text">Text to wrap. Typically lifted from the first language in your project.</param>
        public LocalizedText(string text)
        {
            Text = text;
        }

        /// <summary>Get or set the localized text.</summary>
        /// <remarks>Setting the text is not recommended since Unity's ScriptableObject serializer only serializes readable data. All text access should be done at runtime as a result.</remarks>
        public string Text
        {
            get
            {
                if (LocalizationManager.Instance.UseDatabase && guid != Guid.Empty)
                {
                    return LocalizationManager.Instance.GetValue(guid);
                }
                return LocalizationManager.Instance.FilterLocalizedText(_text);
            }

            set { _text = value; }
        }

        /// <summary>Use this function at runtime to get the text baked into a built game. If you're going to use GetSourceText, you don't need to set LocalizationManager.Instance.UseDatabase = true;</summary>
        /// <returns>The source text of this localized text item.</returns>
        public string GetSourceText()
        {
            return _text;
        }

        public void OnBeforeSerialize()
        {
            guidAsString = guid.ToString();
        }

        public void OnAfterDeserialize()
        {
            guid = string.IsNullOrEmpty(guidAsString) ? Guid.Empty : new Guid(guidAsString);
        }
    }
}
