// Stand-in for the NGUI plugin (2.x): UILabel, a widget showing a text.
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
    // The widest line WrapText makes, in characters (the stand-in has no font); 0 for no limit.
    public int lineWidth;

    string m_Text = "";

    public string text
    {
        get { return m_Text; }
        set { m_Text = value ?? ""; }
    }

    // The text with line breaks put between words so no line is wider than lineWidth; a word
    // wider than a line is cut.
    public string WrapText(string text)
    {
        if (string.IsNullOrEmpty(text) || lineWidth <= 0)
        {
            return text ?? "";
        }
        StringBuilder result = new StringBuilder();
        string[] paragraphs = text.Split('\n');
        for (int p = 0; p < paragraphs.Length; p++)
        {
            if (p > 0)
            {
                result.Append('\n');
            }
            int lineLength = 0;
            foreach (string piece in paragraphs[p].Split(' '))
            {
                string word = piece;
                if (lineLength > 0 && lineLength + 1 + word.Length > lineWidth)
                {
                    result.Append('\n');
                    lineLength = 0;
                }
                else if (lineLength > 0)
                {
                    result.Append(' ');
                    lineLength++;
                }
                while (word.Length > lineWidth)
                {
                    result.Append(word, 0, lineWidth).Append('\n');
                    word = word.Substring(lineWidth);
                }
                result.Append(word);
                lineLength += word.Length;
            }
        }
        return result.ToString();
    }
}
