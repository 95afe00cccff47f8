// Stand-in for Xamarin.Forms.Maps.Pin: a labelled marker at a position. Two pins with the same
// label, address and position are equal, so a pin rebuilt from the same location matches.
using System;

namespace Xamarin.Forms.Maps
{
    public class Pin
    {
        public string Address { get; set; }
        public string Label { get; set; }
        public Position Position { get; set; }

        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        /// <summary>What the map's platform side calls when the user taps this pin's marker.</summary>
        public void SendMarkerClick() => MarkerClicked?.Invoke(this, new PinClickedEventArgs());

        public override bool Equals(object obj) =>
            obj is Pin other && Label == other.Label && Address == other.Address && Position == other.Position;

        public override int GetHashCode() => (Label, Address, Position).GetHashCode();

        public static bool operator ==(Pin left, Pin right) => ReferenceEquals(left, right) || (left is object && left.Equals(right));
        public static bool operator !=(Pin left, Pin right) => !(left == right);

        public override string ToString() => $"{Label} ({Position.Latitude}, {Position.Longitude})";
    }

    public class PinClickedEventArgs : EventArgs
    {
    }
}
