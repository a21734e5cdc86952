namespace peldador.Cydevex {
	public enum ObjectLifetimeState {
		Slept,
		Awoken,
		Activated
	}
}
