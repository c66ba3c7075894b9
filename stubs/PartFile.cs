// Stand-in part file, read by the CAD host and CAM add-in stand-ins: a text file, one record a line,
// words split by blanks, "#" starting a comment. The records:
//   units mm|inch
//   coordsys NAME OX OY OZ XX XY XZ YX YY YZ   origin, X axis and Y axis in the model's frame
//   feature TYPE NAME                          the feature tree, in order
//   box BODY X0 Y0 Z0 X1 Y1 Z1                 a block of body BODY ("part", or a fixture's name)
// and the CAM data that the real add-in keeps inside the part file:
//   machine mill|turn AXES
//   tool NUMBER flat|ball|bull DIAMETER CORNER_RADIUS LENGTH FLUTE_LENGTH
//   stock X0 Y0 Z0 X1 Y1 Z1
//   toolpath TOOL, followed by its moves: rapid|feed X Y Z
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SolidWorks.Interop.sldworks
{
    internal sealed class PartFile
    {
        public readonly List<string[]> Records = new List<string[]>();

        public PartFile(string path)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                string[] words = line.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0)
                    Records.Add(words);
            }
        }

        public IEnumerable<string[]> Of(string kind)
        {
            return Records.Where(r => r[0] == kind);
        }

        public string[] First(string kind)
        {
            return Of(kind).FirstOrDefault();
        }

        public static double Number(string word)
        {
            return double.Parse(word, CultureInfo.InvariantCulture);
        }

        public static double[] Numbers(string[] record, int start, int count)
        {
            return record.Skip(start).Take(count).Select(Number).ToArray();
        }

        /// <summary>The coordinate system's map from the model's frame into its own; null where the part has none of that name.</summary>
        public Func<double[], double[]> ToFrame(string name)
        {
            string[] cs = Of("coordsys").FirstOrDefault(r => r[1] == name);
            if (cs == null)
                return null;
            double[] o = Numbers(cs, 2, 3), x = Numbers(cs, 5, 3), y = Numbers(cs, 8, 3);
            double[] z = { x[1] * y[2] - x[2] * y[1], x[2] * y[0] - x[0] * y[2], x[0] * y[1] - x[1] * y[0] };
            return p =>
            {
                double[] d = { p[0] - o[0], p[1] - o[1], p[2] - o[2] };
                return new[] { x, y, z }.Select(a => a[0] * d[0] + a[1] * d[1] + a[2] * d[2]).ToArray();
            };
        }

        /// <summary>Writes the blocks of the given bodies as an ASCII STL, moved by toFrame where it isn't null.</summary>
        public void WriteStl(string path, ICollection<string> bodies, Func<double[], double[]> toFrame)
        {
            using (StreamWriter stl = new StreamWriter(path))
            {
                stl.WriteLine("solid " + Path.GetFileNameWithoutExtension(path));
                foreach (string[] box in Of("box").Where(r => bodies.Contains(r[1])))
                {
                    double[] lo = Numbers(box, 2, 3), hi = Numbers(box, 5, 3);
                    // each face as two triangles, corner bits: 1 = X high, 2 = Y high, 4 = Z high
                    foreach (int[] t in new[] { new[] { 0, 4, 6 }, new[] { 0, 6, 2 }, new[] { 1, 3, 7 }, new[] { 1, 7, 5 },
                        new[] { 0, 1, 5 }, new[] { 0, 5, 4 }, new[] { 2, 6, 7 }, new[] { 2, 7, 3 },
                        new[] { 0, 2, 3 }, new[] { 0, 3, 1 }, new[] { 4, 5, 7 }, new[] { 4, 7, 6 } })
                    {
                        double[][] v = t.Select(c => new[] { (c & 1) == 0 ? lo[0] : hi[0], (c & 2) == 0 ? lo[1] : hi[1], (c & 4) == 0 ? lo[2] : hi[2] })
                            .Select(p => toFrame == null ? p : toFrame(p)).ToArray();
                        stl.WriteLine(" facet normal 0 0 0");
                        stl.WriteLine("  outer loop");
                        foreach (double[] p in v)
                            stl.WriteLine("   vertex " + string.Join(" ", p.Select(n => n.ToString("R", CultureInfo.InvariantCulture))));
                        stl.WriteLine("  endloop");
                        stl.WriteLine(" endfacet");
                    }
                }
                stl.WriteLine("endsolid");
            }
        }
    }
}
