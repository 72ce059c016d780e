using System;

// Types that SaveData's fields name and nothing in this version fills: a save holds them empty.

[Serializable]
public class NationSelection {
}

[Serializable]
public class EMPField {
}

public interface ISuperWeapon {
}

[Serializable]
public class Rocket_Intercept {
}

[Serializable]
public class Rocket_Intercept_Crazy {
}
