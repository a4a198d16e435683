/*
 * Concrete audio table whose entries pair an AudioCallType value with an AudioClip; the struct is
 * marked Serializable so the list can be edited in the Inspector.
 */
using UnityEngine;

namespace SolvoVik.Utilities.Audio {
    public class AudioSample : AudioDataBase<AudioSample.AudioData>
    {

        public enum AudioCallType
        {
            Sample_a,
            Sample_b,
            Sample_c,
            Sample_b1
        };

        [System.Serializable]
        public struct AudioData
        {
            public AudioCallType type;
            public AudioClip clip;
        };
    }
}
