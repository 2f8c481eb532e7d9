/*
 * Describes music as an optional opening clip followed by a looping clip. The lengths count a null
 * clip as 0, so TotalLength and the offsets AudioState derives work with either part missing.
 * Because this is a struct, Clear and field changes affect only the copy they are made on.
 */
using UnityEngine;

namespace LanleVan.Framework.Sound
{
	public struct MusicSequence
    {
        public AudioClip opening;
        public AudioClip loop;

        public MusicSequence(AudioClip opening, AudioClip loop)
        {
            this.opening = opening;
            this.loop = loop;
        }

        public float OpeningLength
        {
            get { return opening == null ? 0 : opening.length; }
        }

        public float LoopLength
        {
            get { return loop == null ? 0 : loop.length; }
        }

        public override string ToString()
        {
            return string.Format("MusicSequence: Opening - {0}, Loop - {1}",
                                 opening == null ? "null" : opening.name,
                                 loop == null ? "null" : loop.name);
        }

        public float TotalLength
        {
            get { return OpeningLength + LoopLength; }
        }

        /// <summary>
        /// Compares both clips by reference, and anything that isn't a MusicSequence gives false.
        /// </summary>
        public bool HasSameClips(object other)
        {
            if(!(other is MusicSequence))
                return false;

            MusicSequence o = (MusicSequence)other;
            return opening == o.opening && loop == o.loop;
        }

        public void Clear()
        {
            opening=null;
            loop=null;
        }

        /// <summary>
        /// The opening if present, else the loop.
        /// </summary>
        public AudioClip FirstClip()
        {
            return opening == null ? loop : opening;
        }

        public bool IsEmpty()
        {
            return opening == null && loop == null;
        }
    }
}
