/*
 * Looks up an enemy's hp, damage, attack time, road speed and money by enemy type. Each call
 * builds a 29-entry table and indexes it by the enum's integer value. The table order therefore
 * decides which entry each type reads, and each caller gets a fresh Info.
 */
using UnityEngine;

public class DataEnemy 
{
    public static Info GetInfo(EnemyBase.TypeEnemy typeEnemy)
    {
        // Arguments are hp, damage, timeAttack, speedMoveOnRoad and money. Entry 0 gives 600 hp,
        // 30 damage, a 1.8 attack time, speed 8 and 4 money.
        Info[] infos = new Info[] 
        { 
            new Info( 600, 30, 1.8f, 8, 4),
            new Info(15000, 80, 2.5f, 6, 28),
            new Info( 1000, 20, 1.2f, 10, 8),
            new Info( 400, 90, 1.8f, 20, 6),
            new Info(48000, 100, 2f, 4, 48),
            new Info(10000, 80, 3f, 9, 8),
            new Info(3800, 2000, 3f, 12, 12),
            new Info(6000, 40, 2f, 15, 10),
            new Info(88000, 120, 1.2f, 4, 68),
            new Info(24000, 80, 1, 8, 18),
            new Info(5000, 60, 0.5f, 10, 12),
            new Info(12000, 30, 0.5f, 16, 12),
            new Info(140000, 150, 1, 4, 88),
            new Info(30000, 100, 0.8f, 9, 20),
            new Info(8000, 150, 0.2f, 12, 15),
            new Info(30000, 80, 1.5f, 6, 30),
            new Info(20000, 40, 0.8f, 6, 12),
            new Info(50000, 100, 1.8f, 8, 24),
            new Info(210000, 200, 1, 4, 88),
            new Info(68000, 100, 0.5f, 9, 20),
            new Info(25000, 50, 0.5f, 12, 15),
            new Info(300000, 80, 0.5f, 20, 100),
            new Info(100000, 400, 3, 5, 100),
            new Info(15000, 120, 1, 20, 12),
            new Info(300000, 400, 1, 4, 88),
            new Info(80000, 250, 1f, 12, 20),
            new Info(120000, 200, 1, 6, 30),
            new Info(1280000, 150, 1, 6, 30),
            new Info(1000000, 150, 1.5f, 25, 30)
        };
        return infos[(int)typeEnemy];
    }

    public class Info
    {
        public float hp = 100;
        public float damage = 1;
        public float timeAttack = 0.5f;
        public int speedMoveOnRoad;
        public int money;
         
        /// <summary>
        /// Keeps the field defaults: 100 hp, 1 damage, a 0.5 attack time, speed 0 and money 0.
        /// </summary>
        public Info()
        {

        }

        public Info(float hp, float damage, float timeAttack, int speedMoveOnRoad, int money)
        {
            this.hp = hp;
            this.damage = damage;
            this.timeAttack = timeAttack;
            this.speedMoveOnRoad = speedMoveOnRoad;
            this.money = money;
        }
    }


}
