/*
 * Scrolls credit sections up the screen and then loads scene 1. CreditsBehaviour waits two
 * seconds, then moves each active CreditElement up by speed per second. When a section passes its
 * midPoint the next section starts at startPoint; when it passes its endPoint it is hidden and
 * dropped. A CreditElement with a text asset keeps its Text children in a recycling loop, fed from
 * a list of names, and holds back the next section until every name has been shown. Holding the
 * mouse button eases time scale toward maxTimeScale and raises music pitch. Once no section is
 * left, the level loads after endTime seconds or when Exit is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using LanleVan.OrionTrail.SaveLoad;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class CreditElement : MonoBehaviour
    {
        RectTransform rect;
        /// <summary>
        /// Heights in anchored y: passing midPoint starts the next section or recycles a row of
        /// names, and passing endPoint hides the section.
        /// </summary>
        public float midPoint;
        public float endPoint;
        [System.NonSerialized, HideInInspector]
        public bool overMidPoint;
        [SerializeField]
        private TextAsset backerTextAsset;
        [HideInInspector]
        public bool hasTextAsset;
        private string[] names;
        private int nameIndex;
        /// <summary>
        /// backupValue is how far the section drops back each time one row of names is recycled;
        /// columns is how many Text children make up a row.
        /// </summary>
        public float backupValue = 80;
        public int columns = 3;

        void Awake()
        {
            rect = (RectTransform)transform;
            if (backerTextAsset != null)
            {
                hasTextAsset = true;

                // Splitting on both '\n' and '\r' and removing empty entries keeps CRLF line
                // endings from producing blank names.
                names = backerTextAsset.text.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);

                // Child 0 is left untouched; every later child must be a Text and gets the next
                // name, so the asset needs at least as many names as there are children after the
                // first.
                for (int i = 1; i < transform.childCount; i++)
                {
                    var t = transform.GetChild(i).GetComponent<Text>();

                    t.text = names[nameIndex++];
                }
            }
        }

        public float anchoredPositionY
        {
            get { return rect.anchoredPosition.y; }
            set
            {
                var v = rect.anchoredPosition;
                v.y = value;
                rect.anchoredPosition = v; 
            }
        }

        /// <summary>
        /// While names remain, each crossing of midPoint drops the section by backupValue and moves
        /// one row of texts to the bottom with fresh names, so the section hovers near midPoint and
        /// keeps scrolling names. For example, with midPoint 100 and backupValue 80, the section
        /// jumps from 101 back to 21 and then climbs again.
        /// </summary>
        void Update()
        {
            if(hasTextAsset)
            {
                if (nameIndex < names.Length)
                {
                    if (anchoredPositionY > midPoint)
                    {
                        anchoredPositionY -= backupValue;

                        for (int i = 0; i < columns; i++)
                        {
                            // Child 1 is taken each time because the child moved before it is now
                            // last, and child 0 always stays first.
                            var t = transform.GetChild(1);
                            var text = t.GetComponent<Text>();
                            if (nameIndex < names.Length)
                                text.text = names[nameIndex++];
                            else
                                text.text = string.Empty;

                            t.SetAsLastSibling();
                        }
                    }
                    return;
                }
            }

            // Reached with no asset, or once every name has been used; this lets CreditsBehaviour
            // start the next section.
            hasTextAsset = false;
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(new Vector3(-1000, midPoint), new Vector3(1000, midPoint));
            Gizmos.color = Color.red;
            Gizmos.DrawLine(new Vector3(-1000, endPoint), new Vector3(1000, endPoint));
        }
    }

    public class CreditsBehaviour : MonoBehaviour
    {
        public float startPoint = -425;
        /// <summary>
        /// Index into creditSections of the most recently started section.
        /// </summary>
        int currentIndex;
        public CreditElement[] creditSections = new CreditElement[0];
        public float[] endPoints = new float[0];
        public float speed = 1;
        List<CreditElement> activeTransforms = new List<CreditElement>();
        AudioSource audioSource;
        [SerializeField]
        float maxTimeScale = 10;
        float endTimeLeft;
        [SerializeField]
        float endTime = 3;
        bool exiting;

        private void Awake()
        {
            // Settings are loaded before MusicVolume is read; an AudioSource is expected on this
            // object.
            SaveLoadManager.Initialize();

            audioSource = GetComponent<AudioSource>();

            audioSource.volume = SaveLoadManager.MusicVolume;
            audioSource.Play();
        }

        IEnumerator Start()
        {
            // For the first two seconds speed is 0 and the list is empty; the infinite endTimeLeft
            // keeps the empty-list countdown in Update from loading the level early.
            var savedSpeed = speed;
            speed = 0;
            endTimeLeft = float.PositiveInfinity;
            yield return new WaitForSeconds(2.0f);
            speed = savedSpeed;

            activeTransforms.Add(creditSections[0]);
            endTimeLeft = endTime;
        }

        void OnDestroy()
        {
            // Time.timeScale is global and outlives this object, so it is reset when the credits
            // go away.
            Time.timeScale = 1.0f;
        }

        void Update()
        {
            if (exiting)
                return;

            for (int i = 0; i < activeTransforms.Count; i++)
            {
                // Sections start inactive; on its first frame in the list, a section is switched
                // on and placed at startPoint.
                if (!activeTransforms[i].gameObject.activeSelf)
                {
                    activeTransforms[i].gameObject.SetActive(true);
                    activeTransforms[i].anchoredPositionY = startPoint;
                }

                activeTransforms[i].anchoredPositionY += speed * Time.deltaTime;

                // The check reads the latest started section's hasTextAsset, so the next section
                // waits until that section's names are used up.
                if (!activeTransforms[i].overMidPoint && currentIndex + 1 < creditSections.Length && !creditSections[currentIndex].hasTextAsset && activeTransforms[i].anchoredPositionY > activeTransforms[i].midPoint)
                {
                    activeTransforms[i].overMidPoint = true;
                    activeTransforms.Add(creditSections[++currentIndex]);
                }

                if (activeTransforms[i].anchoredPositionY > activeTransforms[i].endPoint)
                {
                    activeTransforms[i].gameObject.SetActive(false);
                    activeTransforms.RemoveAt(i--);
                }
            }

            // After the last section leaves, endTime seconds of scaled time pass before the level
            // loads.
            if(activeTransforms.Count == 0 && !exiting)
            {
                endTimeLeft -= Time.deltaTime;

                if(endTimeLeft <= 0)
                {
                    exiting = true;
                    StartCoroutine(LoadLevel());
                }
            }
        }

        void FixedUpdate()
        {
            // Speeding up is only allowed while something is still scrolling.
            bool isTapping = activeTransforms.Count > 0 && Input.GetMouseButton(0);

            // Each fixed step moves 8% of the way to the target, e.g. from 1 toward 10 gives 1.72
            // after one step. Pitch aims for 1 plus the time scale's position between 1 and
            // maxTimeScale, so a time scale of 5.5 with a maximum of 10 gives a target pitch of
            // 1.5.
            Time.timeScale = Mathf.Lerp(Time.timeScale, isTapping ? maxTimeScale : 1.0f, 0.08f);

            audioSource.pitch = Mathf.Lerp(audioSource.pitch, 1f + Mathf.InverseLerp(1.0f, maxTimeScale, Time.timeScale), 0.06f);
        }

        public void Exit(OTButton button)
        {
            // Once exiting, a further press only disables the button.
            if (exiting)
            {
                button.interactable = false;
                return;
            }

            button.interactable = false;


            exiting = true;

            // Normal speed is restored before loading, instead of waiting for the easing in
            // FixedUpdate.
            Time.timeScale = 1.0f;

            StartCoroutine(LoadLevel());
        }

        IEnumerator LoadLevel()
        {
            // Loads build index 1 and yields each frame until the load finishes.
            var aso = Application.LoadLevelAsync(1);
            while (!aso.isDone)
                yield return 0;
        }
    }
}
