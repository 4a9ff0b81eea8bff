/*
 * Bundles an error text, message rows split into cells, and a color list; as a struct, its lists
 * start as null.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Common
    {
    public struct LogMessage
        {
        public string error;
        public List<List<string>> Messages;
        public List<Color> colors;
        }
    }
