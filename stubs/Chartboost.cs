// Ad-service stand-in for Chartboost's CBBinding: prints what it would show.
using System;

namespace Chartboost {
	public class CBBinding {
		public static void init() { Console.WriteLine("chartboost: init"); }
		public static void showInterstitial(string location) { Console.WriteLine("chartboost: interstitial " + location); }
	}
}
