/*
 * Works out the host platform once, when the shared instance is first read, and records the input
 * style, whether the device uses touch and whether it runs in a browser player. The constructor
 * does all the detection, and the properties can't be changed from outside afterwards. On an
 * unsupported platform the constructor throws, so no instance is stored and every later read tries
 * again and throws again.
 */
using System;
using UnityEngine;
using LanleVan.Framework.InputManagement;

namespace LanleVan.Framework
{
    public class PlatformInfo
    {
        #region Singleton
        private static PlatformInfo instance;

        /// <summary>
        /// Desktop and web players never set IsTouchDevice, so it keeps the bool default of false.
        /// </summary>
        private PlatformInfo()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    PlatformInputType = InputManager.InputType.MultiTouch;
                    IsTouchDevice = true;
                    break;
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    PlatformInputType = InputManager.InputType.Mouse;
                    break;
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    PlatformInputType = InputManager.InputType.Mouse;
                    IsWebPlayer = true;
                    break;
                default:
                    // This value is never seen by a caller, because the throw stops the instance
                    // from being stored.
                    PlatformInputType = InputManager.InputType.Invalid;
                    throw new Exception("Platform " + Application.platform + " is not supported!");
            }

            // This runs after the switch, so it overrides the touch flag whenever
            // Application.isEditor is true, whatever platform was reported.
            if (Application.isEditor)
            {
				IsTouchDevice = false;
            }
        }

        public static PlatformInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlatformInfo();
                }
                return instance;
            }
        }

        #endregion

        public InputManager.InputType PlatformInputType 
        { 
            get; 
            private set; 
        }

        public bool IsTouchDevice 
        { 
            get; 
            private set; 
        }

        public bool IsWebPlayer
        {
            get;
            private set;
        }
    }


}
