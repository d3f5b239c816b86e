using UnityEngine;

/// <summary>
/// Marks an inspector field that shows state and isn't meant to be edited.
/// </summary>
public class ReadonlyAttribute : PropertyAttribute
{
}
