/*
 * Two callback contracts, one for spawning and one for despawning.
 */
namespace VelreNor
{
	public interface IDespawnable
	{
		void OnDespawn();
	}
	public interface ISpawnable
	{
		void OnSpawn();
	}
}
