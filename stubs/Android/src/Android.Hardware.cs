// Stand-in for Mono.Android's Android.Hardware namespace (android.hardware): there are no sensors on
// this machine, so none is found and no events come.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Hardware
{
    public enum SensorType { Accelerometer = 1, MagneticField = 2, Orientation = 3, Gyroscope = 4, Light = 5, Pressure = 6, Proximity = 8, Gravity = 9 }
    public enum SensorDelay { Fastest = 0, Game = 1, Ui = 2, Normal = 3 }
    public enum SensorStatus { NoContact = -1, Unreliable = 0, AccuracyLow = 1, AccuracyMedium = 2, AccuracyHigh = 3 }

    public class Sensor : Java.Lang.Object
    {
        public SensorType Type { get; set; }
        public float MaximumRange { get; set; }
        public string Name { get; set; }
    }

    public class SensorEvent : Java.Lang.Object
    {
        public Sensor Sensor { get; set; }
        public IList<float> Values { get; set; } = new List<float>();
        public SensorStatus Accuracy { get; set; }
        public long Timestamp { get; set; }
    }

    public interface ISensorEventListener : IJavaObject
    {
        void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    /// <summary>No sensors on this machine: GetDefaultSensor gives null.</summary>
    public class SensorManager : Java.Lang.Object
    {
        public Sensor GetDefaultSensor(SensorType type) => null;
        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs) => false;
        public void UnregisterListener(ISensorEventListener listener) { }
        public void UnregisterListener(ISensorEventListener listener, Sensor sensor) { }
    }
}
