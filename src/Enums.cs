/*
 * Shared enums for modifiers, caching, hoses, shapes, morphs, jobs and painting. Each one lists
 * named choices, numbered from zero unless given explicit values.
 */
using System.IO;

public enum LoopType
{
	loop,
	pingPong
}
/// <summary>
/// Values are set explicitly, so reordering these members keeps their stored numbers.
/// </summary>
public enum MegaAttractType
{
	Attract	= 0,
	Repulse	= 1,
	Rotate	= 2,
}

public enum MegaAxis
{
	X,
	Y,
	Z
}

public enum MegaEffectAxis
{
	X,
	Y,
	XY
}

[System.Serializable]
public enum MegaCacheData { Mesh, File, Image }

[System.Serializable]
public enum MegaCacheRepeatMode { Loop, Clamp, PingPong }

/// <summary>
/// Single axes are 0–2, pairs 3–5 and XYZ is 6, while None is last at 7, so the zero default is X.
/// </summary>
public enum MegaAffect
{
	X,
	Y,
	Z,
	XY,
	XZ,
	YZ,
	XYZ,
	None
}

public enum MegaAlter
{
	Offset,
	Scale,
	Both
}

/// <summary>
/// Same members and order as MegaCacheRepeatMode, yet a separate type: casting between the two
/// needs an explicit cast, and the meaning stays the same.
/// </summary>
public enum MegaRepeatMode
{
	Loop,
	Clamp,
	PingPong
}	

public enum MegaFallOff
{
    Gauss,
    Linear,
    Point
}

public enum MegaChannel
{
    Red,
    Green,
    Blue,
    Alpha
}

public enum MegaVolumeType
{
    Box,
    Sphere
}

public enum MegaNormType
{
    Normals,
    Vertices,
    Average
}

public enum MegaBlendAnimMode
{
	Replace,
	Additive
}

public enum MegaHoseType { Round, Rectangle, DSection }
public enum MegaHoseSmooth { SMOOTHALL, SMOOTHNONE, SMOOTHSIDES, SMOOTHSEGS }

public enum MegaIntegrator { Euler, Verlet, VerletTimeCorrected, MidPoint }

public enum MegaHandleType { Position, Free }

public enum MegaShapeEase
{
	Linear,
	Sine
}
	
public enum MegaNormalMethod { Unity, Mega, }

public enum MeshShapeType { Fill, Tube, Box, Ribbon }

public enum MegaInterpMethod
{
	None,
	Linear,
	Bez
}

/// <summary>
/// Matches MegaChannel at 0–3 and adds None at 4.
/// </summary>
public enum MegaWeightChannel
{
	Red,
	Green,
	Blue,
	Alpha,
	None
}

public enum MegaMorphAnimType
{
	Bezier,
	Hermite
}

public enum MegaJobType
{
    Modifier,
    FaceNormalCalc,
    VertexNormalCalc,
    FaceTangentCalc,
    VertexTangentCalc
}

public enum MegaRubberType
{
	Custom,
	SoftRubber,
	HardRubber,
	Jelly,
	SoftLatex
}

public enum MegaMeltMat
{
	Ice,
	Glass,
	Jelly,
	Plastic,
	Custom
}

public enum MegaLinkSrc
{
	Position,
	LocalPosition,
	Rotation,
	LocalRotation,
	Scale,
	DotRotation,
	Angle,
	RotationXY,
	RotationXZ,
	RotationYZ
}

public enum MegaDeformType { Old, RayCast, NearPoint }

public enum MegaPaintMode { Add, Subtract, Set, Multiply }
