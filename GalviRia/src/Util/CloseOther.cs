/*
 * Closes and disposes every open WinForms form except the one named "main" and, if given, one more
 * form whose lowercased name equals str. The parameterless overload keeps only "main". Any
 * exception is logged and stops the remaining closes.
 */
using PririVio.SeqNlog;
using System;
using System.Linq;
using System.Windows.Forms;

namespace GalviRia.Util
{
    class CloseOther
    {
        public static void Close(string str)
        {
            try
            {
                // The list is a snapshot because closing forms changes Application.OpenForms
                // during enumeration.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    string name = f.Name.ToString().ToLower();
                    if (name.Equals("main"))
                    {
                        continue;
                    }
                    else if (str.Equals(name) && str.Length > 0)
                    {
                        continue;
                    }
                    else
                    {
                        f.Dispose();
                        f.Close();
                    }
                }
            }
            catch (Exception ex)
            {

                Logger.Default.Error(ex.Message, ex);
            }
        }
        public static void Close()
        {
            Close("");
        }
    }
}
