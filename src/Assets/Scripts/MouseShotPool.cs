/*
 * Pools the mice's bullet objects and gun-smoke particle systems as children of this object. The
 * first OnEnable, when both lists are still null, tints the shot prefab for the current fight
 * scene and pre-creates one shot and one smoke. Fire reuses an inactive shot and a stopped smoke,
 * or grows the matching list when none is free. It then places both at the given position. Update
 * hides smoke that has finished, SetAllInactive hides every shot, and OnDestroy destroys the
 * pooled instances. The lists only grow while the pool is alive.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts
{
    public class MouseShotPool : MonoBehaviour
    {
        public GameObject ShotPrefab;
        public ParticleSystem GunSmokePrefab;

        private List<GameObject> shots;
        private List<ParticleSystem> particles;

        private void OnDestroy()
        {
            try
            {
                if (shots != null)
                {
                    for (int i = 0; i < shots.Count; i++)
                    {
                        Destroy(shots[i]);
                    }
                    shots = null;
                }

                if (particles != null)
                {
                    for (int i = 0; i < particles.Count; i++)
                    {
                        Destroy(particles[i]);
                    }
                    particles = null;
                }

            }
            catch { }
        }

        private void OnEnable()
        {
            // The null check limits setup to the first enable, so disabling and re-enabling the
            // pool keeps existing instances and tint.
            if (shots == null && particles == null)
            {
                var color = Color.green;
                // Shot tint depends on the fight scene: Garden is yellow, Kitchen is black, any
                // other scene is green.
                if (GameManager.FightScene == (int)FightSceneEnum.Kitchen)
                {
                    color = Color.black;
                }
                if (GameManager.FightScene == (int)FightSceneEnum.Garden)
                {
                    color = Color.yellow;
                }
                // The colour is written to the prefab's renderer, so every shot instantiated
                // afterwards copies the tint.
                var rend = ShotPrefab.GetComponent<SpriteRenderer>();
                rend.color = color;

                particles = new List<ParticleSystem>();
                shots = new List<GameObject>();
                CreateShot();
                CreateGunSmoke();
            }
        }

        private void Update()
        {
            // Finished smoke is deactivated here. ActivateGunSmoke picks smoke by isPlaying, not
            // by active state, so a stopped but still active smoke can already be reused.
            for (int i = 0; i < particles.Count; i ++)
            {
                if (particles[i].isPlaying == false)
                {
                    particles[i].gameObject.SetActive(false);
                }
            }
        }

        private GameObject CreateShot()
        {
            // Each instance is parented under the pool and starts inactive until Fire activates
            // it.
            var shot = Instantiate(ShotPrefab) as GameObject;
            shot.transform.SetParent(this.gameObject.transform);
            shot.SetActive(false);
            this.shots.Add(shot);

            return shot;
        }

        private ParticleSystem CreateGunSmoke()
        {
            var particle = Instantiate(GunSmokePrefab) as ParticleSystem;
            particle.transform.SetParent(this.gameObject.transform);
            particle.gameObject.SetActive(false);
            this.particles.Add(particle);

            return particle;
        }

        /// <summary>
        /// The bullet and the smoke appear at the same position, and only the bullet carries the
        /// damage.
        /// </summary>
        public void Fire(Vector3 position, float damage)
        {
            ActivateShot(position, damage);
            ActivateGunSmoke(position);
        }

        private void ActivateShot(Vector3 position, float damage)
        {
            GameObject shot = null;

            // search for deactivated pooled bullet
            for (int i = 0; i < this.shots.Count; i++)
            {
                if (this.shots[i].activeInHierarchy == false)
                {
                    shot = this.shots[i];
                    break;
                }
            }

            // pool empty, allocate
            if (shot == null)
            {
                shot = this.CreateShot();
            }

            // Position and damage are set before SetActive(true), so the MouseShot already has
            // them when it is enabled.
            shot.transform.position = position;
            var bullet = shot.GetComponent<MouseShot>();
            bullet.Damage = damage;

            shot.SetActive(true);
        }

        private void ActivateGunSmoke(Vector3 position)
        {
            ParticleSystem gunSmoke = null;

            // search for stopped pooled gun smoke
            for (int i = 0; i < this.particles.Count; i++)
            {
                // Smoke counts as free once it stops playing, even if Update has not yet
                // deactivated it.
                if (this.particles[i].isPlaying == false)
                {
                    gunSmoke = this.particles[i];
                    break;
                }
            }

            // pool empty, allocate
            if (gunSmoke == null)
            {
                gunSmoke = this.CreateGunSmoke();
            }

            gunSmoke.transform.position = position;
            gunSmoke.gameObject.SetActive(true);
            // Play restarts the reused system from the start at its new position.
            gunSmoke.Play();
        }

        public void SetAllInactive()
        {
            try
            {
                for (int i = 0; i < this.shots.Count; i ++)
                {
                    // activeSelf checks each shot's own flag, so shots are also switched off when
                    // the pool object itself is inactive.
                    if (this.shots[i].activeSelf == true)
                    {
                        this.shots[i].SetActive(false);
                    }
                }
            }
            catch { }
        }
    }
}
