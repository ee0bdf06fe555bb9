/*
 * Holds serializable data with no behavior: a Transform and an array of local positions, plus
 * private serialized foldout, states and details fields.
 */
using UnityEngine;
using System;

[Serializable]
public class VariablePositionTransform {

	public Transform			transform;
	public Vector3[]			localPos;

	[SerializeField] private bool _editor_foldout;
	[SerializeField] private string[] _states;
	[SerializeField] private bool _showDetails = true;
}
