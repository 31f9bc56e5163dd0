// Stand-in for the MegaFiers plugin: MegaBox3, used only as a field type (MegaModContext in Misc.cs).
public class MegaBox3
{
}
