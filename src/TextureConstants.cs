/// <summary>
/// Holds texture names as string constants, mostly matching action names such as jump, climb and
/// slide. Several share their text with InputConstants, such as Jump, Run, Back and Balloon, yet
/// they are separate constants.
/// </summary>
public class TextureConstants
{
	public const string JUMP = "Jump";
	public const string RUN = "Run";
	public const string BACK = "Back";
	public const string BALLOON = "Balloon";
	public const string BIGGER_BALLOON = "BiggerBalloon";
	public const string CLIMB = "Climb";
	public const string CROUCH = "Crouch";
	public const string DOUBLE_JUMP = "DoubleJump";
	public const string JUMP_OFF_ENEMY = "JumpOffEnemy";
	public const string LEDGE_HANG = "LedgeHang";
	public const string PUSH_PULL = "PushPull";
	public const string SLIDE = "Slide";
    public const string WALL_JUMP = "WallJump";
    public const string HEART = "HeartItem";
    public const string PUZZLE = "Puzzle";
    public const string CLOWN = "Clown";
    public const string DELETE = "Delete";
    public const string SLOPE_SLIDE = "SlopeSlide";
    public const string HEAD_BUTT = "HeadButt";
}
