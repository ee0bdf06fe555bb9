// Signs the local player in to the platform's social service. Listeners hear when it starts, then whether the
// player is signed in; the error says why not.
public class IDGCActionLogIn : IDGCAction<IDGCActionLogIn>
{
	public IDEvent<IDGCActionLogIn> EventStartLoggingIn;

	protected override void ActionStartedTypeSpecific()
	{
		EventStartLoggingIn.FastInvoke(this);

		base.ActionStartedTypeSpecific();
	}

	protected override void Ask()
	{
		if (CheckSignedIn())
		{
			EvActionSuccess();
		}
	}

	public override void Dispose()
	{
		EventStartLoggingIn.Dispose();

		base.Dispose();
	}
}
