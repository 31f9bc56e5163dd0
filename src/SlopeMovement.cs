/*
 * Subclass of BaseMovement that adds and overrides nothing.
 */
using UnityEngine;

public class SlopeMovement : BaseMovement
{
}
