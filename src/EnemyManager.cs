using System.Linq;
using UnityEngine;

/// <summary>
/// The parent of a level's enemies. Enemies are its active children with an enabled Enemy,
/// refreshed every frame; the transforms the radar reads are taken when the level starts and
/// again on each SetEnemies.
/// </summary>
public class EnemyManager : MonoBehaviour
{
    private Enemy[] enemies = new Enemy[0];
    private Transform[] children = new Transform[0];

    public Enemy[] Enemies { get { return enemies; } }

    public int Children { get { return children.Length; } }

    public Transform this[int index] { get { return children[index]; } }

    void Start()
    {
        FindEnemies();
        SetEnemies();
    }

    void Update()
    {
        FindEnemies();
    }

    public void FindEnemies()
    {
        enemies = GetComponentsInChildren<Enemy>().Where(enemy => enemy.enabled).ToArray();
    }

    public void SetEnemies()
    {
        children = enemies.Select(enemy => enemy.transform).ToArray();
    }
}
