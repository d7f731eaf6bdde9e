using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public int MaxObject;

    [SerializeField]
    private GameObject enemyPrefab;
    [SerializeField]
    private Transform[] spawnPoints;

    // Spawns MaxObject enemies, placing each at the next spawn point in turn.
    void Start()
    {
        for (int i = 0; i < MaxObject; i++)
        {
            Transform point = spawnPoints[i % spawnPoints.Length];
            GameObject enemy = Instantiate(enemyPrefab, point.position, point.rotation);
            enemy.name = enemyPrefab.name + (i + 1);
        }
    }
}
