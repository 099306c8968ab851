/*
 * Runs a GlossTagExample form on a single-threaded apartment main thread.
 */
using System;
using System.Windows.Forms;

namespace Example
{
  public static class Program
  {
    [STAThread]
    public static void Main()
    {
      Application.Run(new GlossTagExample());
    }
  }
}
