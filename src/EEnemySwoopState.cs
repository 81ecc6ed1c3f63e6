using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;


/// <summary>
/// Swoop phases, entering, holding, then leaving.
/// </summary>
public enum EEnemySwoopState { swooping_in, maintaining, swooping_out }
