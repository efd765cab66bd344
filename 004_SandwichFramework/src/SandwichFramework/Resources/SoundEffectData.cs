/*
 * Wraps a SoundEffect together with a growable ring of SoundEffectInstances. Callers reserve slots
 * with AddInstances; the instances are created at once if the effect is already loaded, or
 * otherwise by the next Load. NextIndex walks round the ring, and Initialise resets the counters
 * but leaves the array as it is.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Audio;

namespace LorlaZa.SandwichFramework.Resources
{
    public sealed class SoundEffectData : Resource
    {
        public SoundEffect SoundEffect;
        public SoundEffectInstance[] SoundEffectInstances;
        private Int32 instanceIndex;
        private Int32 requiredInstances;

        /// <summary>
        /// Reads nothing, so entries of this type carry no extra index bytes.
        /// </summary>
        public SoundEffectData(BinaryReader reader)
        {
            this.SoundEffectInstances = new SoundEffectInstance[0];
        }

        public Int32 NextIndex
        {
            get
            {
                Int32 nextIndex = this.instanceIndex;
                // Wraps around: with 3 instances it yields 0, 1, 2, 0 and so on. With no instances
                // the modulo throws DivideByZeroException.
                this.instanceIndex = (this.instanceIndex + 1)%this.SoundEffectInstances.Length;
                return nextIndex;
            }
        }

        public void AddInstances(Int32 numberOfInstances)
        {
            this.requiredInstances += numberOfInstances;
            // The array grows only when the running total exceeds its length, and never shrinks.
            // For example, with length 4, after Initialise, AddInstances(2) gives a total of 2 and
            // no growth; AddInstances(3) then gives 5, which is over 4, so the length becomes 4 +
            // 3 = 7.
            if (this.requiredInstances > this.SoundEffectInstances.Length)
            {
                SoundEffectInstance[] oldArray = this.SoundEffectInstances;
                Int32 arrayLength = this.SoundEffectInstances.Length;
                this.SoundEffectInstances = new SoundEffectInstance[arrayLength + numberOfInstances];
                oldArray.CopyTo(this.SoundEffectInstances, 0);
                // If the effect is not loaded, the new slots stay null until Load fills them.
                if (this.SoundEffect != null && !SoundEffect.IsDisposed)
                {
                    for (Int32 i = arrayLength; i < SoundEffectInstances.Length; i++)
                    {
                        this.SoundEffectInstances[i] = SoundEffect.CreateInstance();
                    }
                }
            }
        }

        public void Initialise()
        {
            this.requiredInstances = 0;
            this.instanceIndex = 0;
        }

        public override void Load(String name, ResourceContentManager contentManager)
        {
            this.SoundEffect = contentManager.Load<SoundEffect>(name);
            // Creates an instance for every slot, including those reserved before loading.
            for (Int32 i = 0; i < this.SoundEffectInstances.Length; i++)
            {
                this.SoundEffectInstances[i] = this.SoundEffect.CreateInstance();
            }
            instanceIndex = 0;
        }

        public override void Unload()
        {
            // The array length is kept, so a later Load recreates the same number of instances.
            for (Int32 i = 0; i < this.SoundEffectInstances.Length; i++)
            {
                if (this.SoundEffectInstances[i] != null)
                {
                    this.SoundEffectInstances[i].Dispose();
                    this.SoundEffectInstances[i] = null;
                }
            }
            if (this.SoundEffect != null)
            {
                this.SoundEffect.Dispose();
                this.SoundEffect = null;
            }
        }
    }
}
