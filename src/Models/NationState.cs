namespace Models {
	/// <summary>
	/// What a nation is doing. A nation does one thing at a time; cobalt is final (the nation is
	/// destroyed and out of the game).
	/// </summary>
	public class NationState {
		public enum States {
			idle,
			building,
			disarming,
			researching,
			expanding,
			burning,
			cobalt
		}

		/// <summary>
		/// The progress bar look for a state; idle and cobalt show none (IDLE).
		/// </summary>
		public static Progressbar.Mode ToProgressbarMode(States state) {
			switch (state) {
			case States.building: return Progressbar.Mode.Build;
			case States.disarming: return Progressbar.Mode.DeBuild;
			case States.researching: return Progressbar.Mode.Research;
			case States.expanding: return Progressbar.Mode.Expand;
			case States.burning: return Progressbar.Mode.Burning;
			default: return Progressbar.Mode.IDLE;
			}
		}
	}
}
