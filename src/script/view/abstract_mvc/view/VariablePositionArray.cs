/*
 * Holds serializable data with no behavior: an array of state names and an array of observed
 * transforms, plus two serialized foldout flags.
 */
using System;
using UnityEngine;

[Serializable]
public class VariablePositionArray {

	public string[]						_States;
	public VariablePositionTransform[]	_ObservedTransforms;

	[SerializeField] private bool				_editor_foldout;
	[SerializeField] private bool				_editor_foldout_states;

}
