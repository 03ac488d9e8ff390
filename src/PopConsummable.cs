/// <summary>
/// An egg that rolls for a consumable once, then destroys itself.
/// </summary>
public class PopConsummable : Pop
{
    public override void Activate()
    {
        if (isActivated)
        {
            return;
        }
        PopRandomConsumable();
        Destroy(gameObject);
        base.Activate();
    }

}
