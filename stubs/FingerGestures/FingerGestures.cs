// Stand-in for the FingerGestures plug-in: the finger list and the pixel-distance helper that the
// game's gesture handlers read. Recognizers are not rebuilt; tests build gestures and send them.
using System.Collections.Generic;

public class FingerGestures
{
    // Screen-density adjustment is not modelled: the distance comes back unchanged.
    public static float GetAdjustedPixelDistance(float rawScreenPixelDistance)
    {
        return rawScreenPixelDistance;
    }

    public class Finger
    {
        public int Index { get; set; }
    }

    public interface IFingerList
    {
        Finger this[int index] { get; }
    }

    // A plain finger list that a test fills, e.g. new FingerGestures.FingerList(new Finger { Index = 0 }).
    public class FingerList : IFingerList
    {
        readonly List<Finger> fingers = new List<Finger>();

        public FingerList(params Finger[] fingers)
        {
            this.fingers.AddRange(fingers);
        }

        public void Add(Finger finger)
        {
            fingers.Add(finger);
        }

        public Finger this[int index] { get { return fingers[index]; } }
    }
}
