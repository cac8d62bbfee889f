/*
 * On Start, registers this object's movable into the given spawn point.
 */
using UnityEngine;

public class RegisterToSpawnPoint : MonoBehaviour
{
    public SpawnPoint spawnPoint;

    public virtual void Start()
    {
        Register();
    }

    protected void Register()
    {
        spawnPoint.RegisterMovable(GetComponent<IMovable>());
    }
}
