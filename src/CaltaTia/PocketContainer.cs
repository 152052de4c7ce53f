/*
 * Shows and hides a set of pocket marker objects in response to static events on BaseGameManager,
 * and blinks their sprites between two resource images. Handlers are subscribed in OnEnable and
 * unsubscribed in OnDisable, so they only run while the component is enabled. Start hides every
 * marker first. Selecting a pocket hides the others, the call-on event resets the sprite and shows
 * them all, and the remove event hides them all.
 */
using UnityEngine;

namespace CaltaTia
{
    public class PocketContainer : MonoBehaviour
    {
        public GameObject[] pocket;
        /// <summary>
        /// Chooses the next blink frame: true loads circle_2 and clears the flag, false loads
        /// circle_1 and sets it.
        /// </summary>
        protected bool on = true;

        public virtual void OnEnable()
        {
            BaseGameManager.onSelectPocket += onSelectPocket;
            BaseGameManager.onCallOnPocket += onCallOnPocket;
            BaseGameManager.onremoveCallOnPocket += onremoveCallOnPocket;
        }

        public virtual void OnDisable()
        {
            BaseGameManager.onSelectPocket -= onSelectPocket;
            BaseGameManager.onCallOnPocket -= onCallOnPocket;
            BaseGameManager.onremoveCallOnPocket -= onremoveCallOnPocket;
        }

        void onSelectPocket(string name)
        {
            foreach (GameObject i in pocket)
            {
                // Only non-matching markers are hidden; the matching one keeps its current state
                // and is not activated here.
                if (i.transform.name != name)
                {
                    i.SetActive(false);
                }
            }
        }
        void onremoveCallOnPocket()
        {
            foreach (GameObject i in pocket)
                i.SetActive(false);
        }
        void onCallOnPocket()
        {
            foreach (GameObject i in pocket)
            {
                Sprite sprite = Resources.Load<Sprite>("circle_1");
                // Each pocket entry needs a SpriteRenderer on itself or a child.
                i.GetComponentInChildren<SpriteRenderer>().sprite = sprite;
                i.SetActive(true);
            }
        }
        void Start()
        {
            foreach (GameObject i in pocket)
            {
                i.SetActive(false);
            }

            // Runs ChangeSprite by name after 0.3 s and then every 0.3 s, even while the markers
            // are hidden.
            InvokeRepeating("ChangeSprite", 0.3f, 0.3f);
        }
        void ChangeSprite()
        {
            if (on)
            {
                foreach (GameObject i in pocket)
                {
                    SpriteRenderer spriteRenderer = i.GetComponentInChildren<SpriteRenderer>();
                    Sprite sprite = Resources.Load<Sprite>("circle_2");
                    spriteRenderer.sprite = sprite;
                    // With an empty pocket array the flag never flips, so circle_2 is requested
                    // again on every tick.
                    on = false;
                }
            }
            else
            {
                foreach (GameObject i in pocket)
                {
                    SpriteRenderer spriteRenderer = i.GetComponentInChildren<SpriteRenderer>();
                    Sprite sprite = Resources.Load<Sprite>("circle_1");
                    spriteRenderer.sprite = sprite;
                    on = true;
                }
            }
        }
        void Update()
        {
        }
    }
}
