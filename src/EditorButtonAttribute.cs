/*
 * Attribute that can be applied only to methods, for editor button handling.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class EditorButtonAttribute : PropertyAttribute { }
