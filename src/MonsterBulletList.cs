/*
 * Keeps monster bullet prefabs in a ScriptableObject asset and spawns them. The static constructor
 * loads the asset named MBulletSO from Resources on first use. CreateBullet takes the prefab at
 * the index of the MBulletType value, instantiates it, and puts it in its charging state.
 */
using UnityEngine;
[CreateAssetMenu()]
public class MonsterBulletList : ScriptableObject
{
    public GameObject[] bulletList = new GameObject[4];

}

public static class MonsterBulletManager
{
    static public MonsterBulletList bulletSO;

    static MonsterBulletManager()
    {
        bulletSO = Resources.Load("MBulletSO") as MonsterBulletList;
    }

    static public MonsterBullet CreateBullet(MBulletType type, Vector3 spawPos, Transform parent, Quaternion rotation, Living laucher)
    {
        GameObject go = bulletSO.bulletList[(int)type];
        GameObject bullet = Object.Instantiate(go, spawPos, rotation, parent);
        bullet.GetComponent<MonsterBullet>().InstantiateInit(laucher);
        return bullet.GetComponent<MonsterBullet>();
    }
}
