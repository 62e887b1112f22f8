// Stand-in for DestroyIt (destruction library): Destructible loses hit points and, at zero, is destroyed and spawns its damage effects.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DestroyIt
{
    public enum Tag
    {
        Metal
    }

    [Serializable]
    public class DamageEffect
    {
        public int TriggeredAt;
        public Vector3 Offset;
        public Vector3 Rotation;
        public GameObject Prefab;
        public GameObject GameObject;
        public bool HasStarted;
        public bool HasTagDependency;
        public Tag TagDependency;
        public bool UnparentOnDestroy;
        public bool StopEmittingOnDestroy;
    }

    public class Destructible : MonoBehaviour
    {
        public float totalHitPoints = 50;
        public List<DamageEffect> damageEffects = new List<DamageEffect>();
        public bool useFallbackParticle = true;
        public Vector3 centerPointOverride;
        float damageTaken;

        public float currentHitPoints
        {
            get { return totalHitPoints - damageTaken; }
        }

        /// <summary>
        /// At zero hit points the object is destroyed and each effect's prefab is instantiated
        /// at the object's position plus the effect's offset.
        /// </summary>
        public void ApplyDamage(float amount)
        {
            if (currentHitPoints <= 0 || amount <= 0)
            {
                return;
            }
            damageTaken += amount;
            if (currentHitPoints > 0)
            {
                return;
            }
            foreach (DamageEffect effect in damageEffects)
            {
                if (effect.Prefab == null)
                {
                    continue;
                }
                effect.GameObject = Instantiate(effect.Prefab);
                effect.GameObject.transform.position = transform.position + effect.Offset;
                effect.GameObject.transform.eulerAngles = transform.eulerAngles + effect.Rotation;
                effect.HasStarted = true;
            }
            Destroy(gameObject);
        }
    }
}
