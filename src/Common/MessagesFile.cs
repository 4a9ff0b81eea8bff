/*
 * Holds the description and color for one event code. CreateMessages builds the code-to-entry
 * dictionary from Resources/Messages.txt, and EventLog uses that dictionary to label the events it
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

namespace Common
{
    public class MessagesFile
    {
        public string EventDescription;
        public Color EventColor;
        public MessagesFile(string eventDescription, Color eventColor)
        {
            EventDescription = eventDescription;
            EventColor = eventColor;
        }

        public static Dictionary<int, MessagesFile> CreateMessages()
        {
            var retVal = new Dictionary<int, MessagesFile>();
            // The path is relative to the working directory.
            using (var sr = new StreamReader("Resources/Messages.txt", Encoding.UTF8))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // Each line is an integer code, a known color name, then the description. For
                    // example, "17 Red Fire alarm" gives key 17, Red, and "Fire alarm". Splitting
                    // and rejoining on single spaces keeps the description's spacing unchanged.
                    var arrLine = line.Split(' ').ToList();
                    var key = Convert.ToInt32(arrLine.ElementAt(0));
                    var color = Color.FromName(arrLine.ElementAt(1));
                    // An unknown color name throws and stops the whole load.
                    if (!color.IsKnownColor)
                        throw new Exception($"Цвет для события {key} неизвестен");
                    arrLine.RemoveAt(0);
                    arrLine.RemoveAt(0);
                    line = string.Join(" ", arrLine);
                    var message = new MessagesFile(line, color);
                    // A duplicate code throws from Dictionary.Add.
                    retVal.Add(key, message);
                }
            }
            return retVal;
        }
    }
}
