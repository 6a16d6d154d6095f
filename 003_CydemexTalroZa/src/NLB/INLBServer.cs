namespace Cydemex.TalroZa.NLB
{
	/// <summary>
	/// A server in a NLB cluster
	/// </summary>
	public interface INLBServer
	{
		bool Active { get; }
	}

	public enum AffinityOption
	{
		NoAffinity,
		SessionAffinity
	}
}
