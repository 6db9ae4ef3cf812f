using UnityEngine;
using Core.Utils;

/// <summary>
/// Awake adds nothing beyond the base behaviour's setup.
/// </summary>
public class Crack : BaseBehaviour {
    
	protected override void Awake()
    {
        base.Awake();
    }
}
