/*
 * Holds inspector foldout settings: a group name, plus a flag (off by default) to fold everything.
 */
using UnityEngine;

namespace Homebrew
{
    public class FoldoutAttribute : PropertyAttribute
    {
        public string name;
        public bool foldEverything;

        public FoldoutAttribute (string name, bool foldEverything = false)
        {
            this.foldEverything = foldEverything;
            this.name = name;
        }
    }
}
