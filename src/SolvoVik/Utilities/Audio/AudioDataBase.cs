/*
 * AudioDataRoot gives every audio table one common MonoBehaviour base, and AudioDataBase<T> adds a
 * public list of struct entries of type T.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolvoVik.Utilities.Audio {
    public class AudioDataRoot : MonoBehaviour
    {
    }

	public class AudioDataBase<T> : AudioDataRoot where T : struct {
        public List<T> audioDatas = new List<T>();
    }
}
