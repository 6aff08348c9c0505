/*
 * Declares an empty marker attribute with no members or data.
 */
using UnityEngine;
using System;

public class RopePersistAttribute : Attribute {}
