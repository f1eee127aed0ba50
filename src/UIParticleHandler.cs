/*
 * Fires bursts of UI particles from a fixed pool, which the CurrentParticle cursor walks through
 * as a ring.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIParticleHandler : MonoBehaviour {

		public static UIParticleHandler Instance;

		public Sprite Coin;
		public Sprite Diamond;
		public Sprite Star;
		public Sprite Feather;
		public Sprite Puzzle;

		public Particle[] Particles;

		public int CurrentParticle;

		public enum sprites { Coin, Diamond, Star, Feather, Puzzle };


		void Awake() {
				Instance = this;
		}

		public void ShowParticles(sprites spr, int Amount, Vector2 Pos, Transform Target) {
				for (int i = 0; i < Amount; i++) {
						// This is integer division: 12 particles give 30° steps and 14 give 25°
						// rather than 25.7°. With Amount 0 the loop never runs, so there is no
						// division by zero.
						float AngleStep = 360 / Amount;

						// Caps a burst at the pool size; the cursor still reuses the oldest slots,
						// including particles that are still in flight.
						if (i < Particles.Length) {
								Particles[CurrentParticle].Reset();
								Particles[CurrentParticle].Tr.position = Pos;
								Particles[CurrentParticle].Target = Target;

								if (spr == sprites.Coin) {
										Particles[CurrentParticle].img.sprite = Coin;
								}
								if (spr == sprites.Diamond) {
										Particles[CurrentParticle].img.sprite = Diamond;
								}
								if (spr == sprites.Star) {
										Particles[CurrentParticle].img.sprite = Star;
								}
								if (spr == sprites.Feather) {
										Particles[CurrentParticle].img.sprite = Feather;
								}
								if (spr == sprites.Puzzle) {
										Particles[CurrentParticle].img.sprite = Puzzle;
								}

								// Particle i turns by step × (i+1) plus a random -10 to 9 degrees,
								// which spreads the burst around a circle.
								Particles[CurrentParticle].Tr.Rotate(0, 0, (AngleStep * (i + 1)) + Random.Range(-10, 10));

								Particles[CurrentParticle].gameObject.SetActive(true);
								CurrentParticle++;


						}

						if (CurrentParticle >= Particles.Length) {
								CurrentParticle = 0;
						}
				}
		}
}
