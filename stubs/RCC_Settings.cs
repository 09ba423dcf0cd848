// Stand-in for the car controller asset's settings: only the two steering flags that TimerScript
// sets, on an instance that is there from the start.
public class RCC_Settings
{
    public static RCC_Settings instance = new RCC_Settings();
    public bool useSteeringWheelForSteering, useAccelerometerForSteering;
}
