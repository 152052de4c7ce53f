/*
 * Appends a JSON value to an array kept in Assets/Resources/Test.txt, a path resolved against the
 * working directory. WriteString reads the whole file first. If the file is empty, it writes a new
 * one-element array; otherwise it parses the stored text, adds the new value and rewrites the
 * file. Parse and write errors are swallowed, leaving the file as the failed step left it.
 */
using UnityEngine;
using System;
using System.IO;
using SimpleJSON;
public class HandleData : MonoBehaviour
{
    public static void WriteString(string text)
    {
        string path = "Assets/Resources/Test.txt";
        //Read the text from directly from the test.txt file
        StreamReader reader = new StreamReader(path);
        string txt = reader.ReadToEnd();
        reader.Close();
        if (txt.Length == 0)
        {
            try
            {
                using StreamWriter writer = new StreamWriter(path, true);
                JSONArray JArray = new JSONArray();

                JSONNode parsedJSON = JSON.Parse(text);




                JArray.Add(parsedJSON);


                // Opened in append mode, but the file was just read as empty, so this is its whole
                // content.
                writer.WriteLine(JArray.ToString());

                writer.Close();
            }
            catch (Exception) { }
        }
        else
        {
            try
            {
                JSONNode parsedJSON1 = JSON.Parse(txt);
                JSONNode parsedJSON = JSON.Parse(text);
                using StreamWriter writer1 = new StreamWriter(path, false);



                parsedJSON1.Add(parsedJSON);


                // Opened with append false, so the old text is replaced by the merged array.
                writer1.WriteLine(parsedJSON1.ToString());

                writer1.Close();
            }
            catch (Exception) { }
        }

    }
    public static void ReadString()
    {
        string path = "Assets/Resources/Test.txt";
        StreamReader reader = new StreamReader(path);
        reader.ReadToEnd();
        reader.Close();
    }
}
