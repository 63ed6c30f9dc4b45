// The host's part: the four pages as the console creates them, handed to the host window.
using System;
using System.Windows.Forms;
using GfiAppFramework;

static class Program
{
    [STAThread]
    static void Main()
    {
        Application.EnableVisualStyles();
        string[] ids = { "idRemediate", "idConfiguration", "idTools", "idGeneral" };
        PageControl[] pages = new PageControl[ids.Length];
        for (int i = 0; i < ids.Length; i++)
            pages[i] = new cproxy.CompositeProxy { ID = ids[i] };
        Application.Run(new HostWindow(pages));
    }
}
