// Stands in for zxing.portable, the ZXing core that ZXing.Net.Mobile ships: its types come from the served ZXing.Net.
using System.Runtime.CompilerServices;

// RecordAttendance.xaml maps the ZXing.Common namespace of this assembly; BitMatrix (the decoded
// barcode's module grid) is that namespace's core type.
[assembly: TypeForwardedTo(typeof(ZXing.Common.BitMatrix))]
