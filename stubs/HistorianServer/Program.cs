// Stand-in for the historian server: hosts HistorianService until Enter or end of input.
using System;
using Oblafen.Historian.ClientAccess.API.Internal;

namespace HistorianServer
{
    public static class Program
    {
        public static void Main()
        {
            using (var host = HistorianService.Open())
            {
                Console.WriteLine("Historian stand-in server listening on " + HistorianAddress.UnsecuredNetTcp("localhost"));
                Console.WriteLine("Press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
