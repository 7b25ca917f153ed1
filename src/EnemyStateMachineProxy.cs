/// <summary>
/// Stands in for the enemy state machine without holding any data: copying and pasting hand back
/// the component unchanged, and every instance of exactly this type compares equal.
/// </summary>
public class EnemyStateMachineProxy : ComponentProxy 
{

    public EnemyStateMachineProxy() { }

    public override UnityEngine.Component CopyComponentValuesIntoProxy(UnityEngine.Component c)
    {
        return c;
    }

    public override UnityEngine.Component PasteProxyValuesIntoComponent(UnityEngine.Component c)
    {
        return c;
    }

    public override bool Equals(object obj) 
    {
        return obj != null && obj.GetType() == typeof(EnemyStateMachineProxy);
    }
}
