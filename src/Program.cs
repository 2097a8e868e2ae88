/*
 * Copies the command-line arguments into argsList, which FormGMail_Shown reads for its switches,
 * then runs FormGMail as the application's main form.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace GoogleGMailAgent
{
    static class Program
    {
        public static List<string> argsList = new List<string>();
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            foreach (string arg in args)
            {
                argsList.Add(arg);
            }
            Application.Run(new FormGMail());
        }
    }
}
