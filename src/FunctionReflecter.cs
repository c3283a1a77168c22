/*
 * Prints a line naming the full name of the currently executing assembly.
 */
using System;
using System.Linq;
using System.Reflection;

public class FunctionReflecter
{
    public static void run()
    {
        Console.WriteLine("Hello from " + Assembly.GetExecutingAssembly().FullName);
        
    }
   
}
