/*
 * Sound effect resource that keeps a growable array of SoundEffectInstance objects and hands out
 * their slots in rotation. Users reserve slots with AddInstances, possibly before the effect is
 * loaded. Load creates an instance for every slot, and Unload disposes them but keeps the array
 * size. Initialise resets the reservation count so existing slots can be reserved again without
 * growing the array.
 */
using System.IO;
using Microsoft.Xna.Framework.Audio;

namespace LorlaZa.SandwichFramework.Resources
    {
    internal sealed class SoundEffectData : Resource
        {
        internal SoundEffect SoundEffect;
        internal SoundEffectInstance[] SoundEffectInstances;
        private int instanceIndex;
        private int requiredInstances;

        public SoundEffectData(BinaryReader reader)
            {
            // Starts empty, and AddInstances grows it.
            SoundEffectInstances = new SoundEffectInstance[0];
            }

        internal int NextIndex
            {
            get
                {
                int index = instanceIndex;
                // The index wraps around, so with 4 slots the values are 0, 1, 2, 3, 0 and so on.
                // With zero slots the modulo throws DivideByZeroException, so at least one
                // instance must be reserved before use.
                instanceIndex = (instanceIndex + 1)%SoundEffectInstances.Length;
                return index;
                }
            }

        internal void AddInstances(int numberOfInstances)
            {
            requiredInstances += numberOfInstances;
            // The array grows only when total reservations exceed the slot count. For example,
            // after Initialise with 5 slots, adding 2 and then 3 reaches 5 with no growth, and
            // adding 1 more gives 6 > 5, so the array becomes 5 + 1 = 6 slots.
            if (requiredInstances > SoundEffectInstances.Length)
                {
                SoundEffectInstance[] effectInstances = SoundEffectInstances;
                int instanceSize = SoundEffectInstances.Length;
                SoundEffectInstances = new SoundEffectInstance[instanceSize + numberOfInstances];
                effectInstances.CopyTo(SoundEffectInstances, 0);
                // If the effect is not loaded yet, the new slots stay null until Load fills them.
                if (SoundEffect != null && !SoundEffect.IsDisposed)
                    {
                    for (int instance = instanceSize; instance < SoundEffectInstances.Length; instance++)
                        {
                        SoundEffectInstances[instance] = SoundEffect.CreateInstance();
                        }
                    }
                }
            }

        internal void Initialise()
            {
            requiredInstances = 0;
            instanceIndex = 0;
            }

        internal override void Load(string name, ResourceContentManager contentManager)
            {
            SoundEffect = contentManager.Load<SoundEffect>(name);
            for (int instance = 0; instance < SoundEffectInstances.Length; instance++)
                {
                SoundEffectInstances[instance] = SoundEffect.CreateInstance();
                }
            // A fresh load restarts the rotation at slot 0.
            instanceIndex = 0;
            }

        internal override void Unload()
            {
            for (int instance = 0; instance < SoundEffectInstances.Length; instance++)
                {
                // Slots added while the effect was unloaded may still be null.
                if (SoundEffectInstances[instance] != null)
                    {
                    SoundEffectInstances[instance].Dispose();
                    SoundEffectInstances[instance] = null;
                    }
                }
            if (SoundEffect != null)
                {
                SoundEffect.Dispose();
                SoundEffect = null;
                }
            }
        }
    }
