/*
 * Entry point: the first argument names the screen class, for example BASV0580, which is run as
 * the main form. Running with no argument throws.
 */
using System;
using System.Windows.Forms;

namespace torrelio
{
    public static class Program
    {
        /// <summary>
        /// 第1引数の画面IDの画面を起動します(例: BASV0580)
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run((Form)AssemblyUtil.createInstance(args[0]));
        }
    }
}
