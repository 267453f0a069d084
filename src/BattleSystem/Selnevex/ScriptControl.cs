using System.Collections;
using CoreSystem;
using CoreSystem.SoundManager;
using TMPro;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The battle dialogue panel: speaker name and line, with the line's voice.
    /// </summary>
    public class ScriptControl : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI lineText;

        public bool IsShow;

        public IEnumerator ViewScript(ScriptCode code)
        {
            IsShow = true;
            gameObject.SetActive(true);
            // DataSetDef.NULL stands for an empty name or voice.
            nameText.text = code.name == DataSetDef.NULL ? string.Empty : code.name;
            lineText.text = code.lines;
            Debug.Log("会話[" + nameText.text + "]：" + code.lines);
            if (code.voice != DataSetDef.NULL && !string.IsNullOrEmpty(code.voice))
            {
                SoundManager5.Instance.PlayVoice("voiceaudio/" + code.voice);
            }
            yield break;
        }

        public void HideScript()
        {
            IsShow = false;
            gameObject.SetActive(false);
        }
    }
}
