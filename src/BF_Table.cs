using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace BF {
    public class TblGPGS {
        public string gpgsID;
    }

    public class TblLevel {
        /// <summary>
        /// The Dots row of each stage.
        /// </summary>
        public int[] stage;
    }

    public class TblDots {
        public Vector3[] DotPositions;
    }

    /// <summary>
    /// Reads the CSV tables of Resources/Table on Awake. Rows have no header and are keyed by their
    /// first column: GPGS "id,gpgsID", Level "level,s0..s49", Dots "id,count,x1,y1,...,xn,yn,".
    /// </summary>
    public class BF_Table : Singleton<BF_Table> {
        private readonly Dictionary<int, TblGPGS> _gpgs = new Dictionary<int, TblGPGS>();
        private readonly Dictionary<int, TblLevel> _level = new Dictionary<int, TblLevel>();
        private readonly Dictionary<int, TblDots> _dots = new Dictionary<int, TblDots>();

        private void Awake() {
            foreach (string[] row in Rows("GPGS"))
                _gpgs[int.Parse(row[0])] = new TblGPGS { gpgsID = row[1] };
            foreach (string[] row in Rows("Level"))
                _level[int.Parse(row[0])] = new TblLevel { stage = row.Skip(1).Select(int.Parse).ToArray() };
            foreach (string[] row in Rows("Dots")) {
                var points = new Vector3[int.Parse(row[1])];
                for (int i = 0; i < points.Length; i++)
                    points[i] = new Vector3(float.Parse(row[2 + i * 2], CultureInfo.InvariantCulture), float.Parse(row[3 + i * 2], CultureInfo.InvariantCulture), 0);
                _dots[int.Parse(row[0])] = new TblDots { DotPositions = points };
            }
        }

        private static IEnumerable<string[]> Rows(string table) {
            string text = Resources.Load<TextAsset>("Table/" + table).text;
            return text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Select(l => l.Split(',', StringSplitOptions.RemoveEmptyEntries));
        }

        public TblGPGS GetTblGPGS(int id) {
            return _gpgs[id];
        }

        public TblLevel GetTblLevel(int level) {
            return _level[level];
        }

        public TblDots GetTblDots(int id) {
            return _dots[id];
        }
    }
}
