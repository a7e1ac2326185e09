/*
 * The text box of a label: Dispaly opens it on the label's text, OK hands the typed text to the
 * callback and closes it, Cancel only closes it. It is built from its prefab under the main menu
 * the first time it is asked for.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QuateDor.ZHouse.Common
{
    public class LabelInputUI : MonoBehaviour
    {
        private static LabelInputUI instance;
        private InputField input;
        private Action<string> onDone;

        public static LabelInputUI Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = UIManager.Instance.InitUI<LabelInputUI>(UIManager.Instance.Menu, "LabelInputUI");
                }
                return instance;
            }
        }

        private void Awake()
        {
            instance = this;
            input = transform.Find("InputField").GetComponent<InputField>();
            transform.Find("OkBtn").GetComponent<Button>().onClick.AddListener(() => Close(true));
            transform.Find("CancelBtn").GetComponent<Button>().onClick.AddListener(() => Close(false));
        }

        public void Dispaly(string text, Action<string> done)
        {
            onDone = done;
            input.text = text;
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
        }

        private void Close(bool ok)
        {
            Action<string> done = onDone;
            onDone = null;
            gameObject.SetActive(false);
            if (ok && done != null)
            {
                done(input.text);
            }
        }
    }
}
