// Stand-in for the KGF (KOLMICH Game Framework) plugin: KGFMessageList, the result type of KGFIValidator.Validate.
public class KGFMessageList
{
}
