/// <summary>
/// Names three swoop phases for an enemy: swooping in, maintaining, swooping out.
/// </summary>
public enum EEnemySwoopState { swooping_in, maintaining, swooping_out }
