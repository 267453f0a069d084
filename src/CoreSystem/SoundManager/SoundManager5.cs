using UnityEngine;

namespace CoreSystem.SoundManager
{
    /// <summary>
    /// Plays music, voices and sound effects. Stand-in for the audio device: it logs what it plays and keeps the current
    /// music and the last voice.
    /// </summary>
    public class SoundManager5 : MonoBehaviour
    {
        public static SoundManager5 Instance { get; private set; }

        public string bgm;
        public string voice;

        private void Awake()
        {
            Instance = this;
        }

        public void PlayBgm(string path)
        {
            bgm = path;
            Debug.Log("BGM再生：" + path);
        }

        public void PlayVoice(AudioClip clip, string name, bool stop, int channel)
        {
            voice = name;
            Debug.Log("ボイス再生：" + name);
        }

        public void PlayVoice(string path)
        {
            voice = path;
            Debug.Log("ボイス再生：" + path);
        }

        public void PlaySound(string channel, string soundName)
        {
            Debug.Log("効果音再生：" + soundName);
        }

        public void PlaySystem(string channel, string path, float delay)
        {
            Debug.Log("システム音再生：" + path);
        }
    }
}
