// Stand-in for the ZXing.Net.Mobile camera scanner, which no registry here serves. The stand-in
// camera reads the code in front of it from the next line of standard input; an empty line (or
// the end of input) is a cancelled scan.
using System;
using System.Threading.Tasks;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public Task<Result> Scan()
        {
            Console.Out.WriteLine("[camera] code in front of it (empty line cancels):");
            string code = Console.In.ReadLine();
            if (string.IsNullOrEmpty(code))
                return Task.FromResult<Result>(null);
            return Task.FromResult(new Result(code, null, null, BarcodeFormat.EAN_13));
        }
    }
}
