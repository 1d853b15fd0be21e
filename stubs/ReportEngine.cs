// 帳票エンジンのスタンドインです。本物の帳票エンジンの代わりに、帳票名・パラメータ・行をテキストにして、
// プレビューではウィンドウに表示し、プレビューなしでは出力フォルダのファイルへ印刷します。
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace torrelio
{
    public class ReportEngine
    {
        public static void print(string name, Hashtable parameter, ArrayList rows, bool preview)
        {
            StringBuilder text = new StringBuilder(name + "\r\n");
            foreach (string key in sortedKeys(parameter))
                text.Append(key + "=" + parameter[key] + "\r\n");
            foreach (Hashtable row in rows)
            {
                foreach (string key in sortedKeys(row))
                    text.Append(DbUtil.getDbString(row[key]) + "\t");
                text.Append("\r\n");
            }
            if (!preview)
            {
                File.WriteAllText(ExportUtil.getOutputPath(name, ".txt"), text.ToString());
                return;
            }
            Form form = new Form();
            form.Text = name;
            form.Size = new Size(800, 600);
            TextBox box = new TextBox();
            box.Multiline = true;
            box.ReadOnly = true;
            box.ScrollBars = ScrollBars.Both;
            box.Dock = DockStyle.Fill;
            box.Text = text.ToString();
            form.Controls.Add(box);
            form.ShowDialog();
        }

        private static ArrayList sortedKeys(Hashtable table)
        {
            ArrayList keys = new ArrayList(table.Keys);
            keys.Sort();
            return keys;
        }
    }
}
