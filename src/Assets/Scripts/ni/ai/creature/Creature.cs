/*
 * Models a creature whose life depends on two draining substances, fluids and flesh. Each one
 * loses amount per second in update and refills through drink or eat, up to its starting amount.
 * update adds age and drains both; once either falls below its limit the creature is dead and
 * update does nothing more. Subclasses must supply both substances through addFlesh and addFluids
 * before update or any amount property is used.
 */
using ni.exceptions;
using UnityEngine;

namespace ni.ai.creature {
	public class Creature {
		private double myLifeSeconds;

		private Substance myFluids;
		private Substance myFlesh;
		
		private bool myAlive = true;
		
		public Creature() {
		}

		protected void addFlesh(Substance flesh) {
			myFlesh = flesh;
		}
		
		protected void addFluids(Substance fluids) {
			myFluids = fluids;
		}

		Substance Fluids {
			get { return myFluids; }
			set { myFluids = value; }
		}

		public bool IsAlive {
			get { return myAlive; }
		}

		public double AgeInSeconds {
			get { return myLifeSeconds; }
		}

		public double Weight {
			get { return myFlesh.Amount + myFluids.Amount; }
		}

		public double Flesh {
			get { return myFlesh.Amount; }
		}

		public double Fluid {
			get { return myFluids.Amount; }
		}

		public double FluidNormal {
			get { return myFluids.Normal; }
		}

		//dehydration
		public double Dehydration {
			get { return myFluids.Percentage; }
		}
		
		public double Slim {
			get { return myFlesh.Percentage; }
		}

		public void update(double timeInSeconds) {
			if (!myAlive) {
				return;
			}
			
			myLifeSeconds += timeInSeconds;
			
			// Fluid loss per second is current flesh times the fluid rate, e.g. flesh 50 and rate
			// 0.001 drain 0.05 per second; flesh is read before its own update below.
			myFluids.update(timeInSeconds, myFlesh.Amount * myFluids.RateInSeconds);
			if (myFluids.Amount < myFluids.Limit) {
				myAlive = false;
			}
			
			myFlesh.update(timeInSeconds, myFlesh.Amount * myFlesh.RateInSeconds);
			if (myFlesh.Amount < myFlesh.Limit) {
				myAlive = false;
			}
		}

		public void drink(double amount) {
			myFluids.absorbFluid(amount);
		}

		public void eat(double amount) {
			myFlesh.absorbFluid(amount);
		}

		public void report() {
			Debug.LogError("myFluidNormal = " + myFluids.Normal);
		}
	}


	public class Substance {
		private double myNormal;
		private double myLimit;
		private double myAmount;
		private double myRateInSeconds;
		private const double SECONDS_PER_DAY = 1 * 24 * 60 * 60;
		private double myAbsorbCoeff;
		
		/// <summary>
		/// percentLimit is a fraction of amount, and the rate is per day scaled to per second, e.g.
		/// amount 100 and percentLimit 0.3 give limit 70, and rate 1 with rateCoeff 1 gives about
		/// 0.0000116 per second.
		/// </summary>
		public Substance(double amount, double percentLimit, double rateInSeconds, double absorbCoeff, double rateCoeff) {
			myAbsorbCoeff = absorbCoeff;
			myNormal = myAmount = amount;
			myLimit = myNormal - percentLimit * myNormal;
			myRateInSeconds = rateCoeff * rateInSeconds / SECONDS_PER_DAY;
			
			if (myNormal <= 0) {
				throw new IllegalArgumentException("myNormal must be positive: " + myNormal);
			}
			if (myLimit <= 0) {
				throw new IllegalArgumentException("myLimit must be positive: " + myLimit);
			}
			if (myRateInSeconds <= 0) {
				throw new IllegalArgumentException("myRateInSeconds must be positive: " + myRateInSeconds);
			}
		}
		
		public double Amount {
			get { return myAmount; }
		}

		public double Normal {
			get { return myNormal; }
		}

		public double Limit {
			get { return myLimit; }
		}

		public double RateInSeconds {
			get { return myRateInSeconds; }
		}

		public double Percentage {
			// Share lost from normal, e.g. amount 70 of normal 100 gives 0.3, and a full substance
			// gives 0.
			get { return (myNormal - myAmount) / myNormal; }
		}
		
		public void update(double timeInSeconds, double rateInSeconds) {
			myAmount -= timeInSeconds * rateInSeconds;
		}

		public void absorbFluid(double amount) {
			myAmount += amount * myAbsorbCoeff;
			//overeat? in steroids ;-)
			if (myNormal < myAmount) {
				myAmount = myNormal;
			}
		}
	}
}
