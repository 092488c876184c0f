/*
 * Links one folder path on disk to its node in the selection tree.
 */
using System.Windows.Forms;

namespace AlnoRix
{
    public class clsFolderList
    {
        public string FullPath { get; set; }
        public TreeNode TreeNode { get; set; }
    }
}
