/*
 * Holds a recipe's name, gold reward and per-food requirements; the constructor zeroes all
 * requirements, so unset foods cost nothing.
 */
using UnityEngine;

namespace Assets {
	public class Recepie {
		public const int plantAmount = 4;
		public string name;
		public int[] requiredFood;
		public int gold;
		
		public Recepie() {
			requiredFood = new int[plantAmount];
			for(int i = 0; i < plantAmount; ++i) {
				requiredFood[i] = 0;
			}
		}
	}
}
