using System;
using System.Windows.Forms;

namespace BradeBex
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
        }
    }
}
