/*
 * Each fighter keeps its own health and attack timer, and reports a power score to its Team once
 * at start. Update adds frame time to the timer and, while fighting and alive, calls attack once a
 * full attack interval has built up. attack picks a random living enemy from the opposing Team,
 * rolls damage and a possible crit, and passes the hit to the target's takeDamage. takeDamage
 * either tints the sprite toward red or switches it to the dead sprite. team must be assigned
 * before Start runs, because Start reports power through it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Combatant : MonoBehaviour
{
    public float maxHp;
    private float currentHp;
    public bool isDead;

    public bool isFighting;
    public int dice;
    public float attackSpeed;
    private float timeSinceAttack;
    public float critChance;
    /// <summary>
    /// Crit damage is always three times a normal hit; this value is also used in the power
    /// estimate below.
    /// </summary>
    private float critMult = 3f;
    public Team enemyTeam;
    public Team team;
    Combatant target;

    SpriteRenderer sprite;

    public float power;
    ParticleSystem critStars;
    public bool isDummy;
    public bool isBard;
    public bool isPrisoner;

    public Sprite deadSprite;

    // Start is called before the first frame update
    void Start()
    {

        currentHp = maxHp;
        sprite = GetComponent<SpriteRenderer>();
        critStars = transform.Find("Critstars").GetComponent<ParticleSystem>();

        //power calculation
        float offenseRating = dice / 2f * (1f/attackSpeed);
        // Scales by the expected crit multiplier: critChance 0.1 gives 1 - 0.1 + 0.3 = 1.2, so 3
        // becomes 3.6.
        offenseRating *= 1f - critChance + critChance * critMult;
        // With maxHp 60 and offense 3.6, power = (60 + 54) / 60 = 1.9.
        power = ((maxHp + offenseRating * 15f) / 60f);

        if (isDummy) {
            power = 1;
        }
        team.updateTeamPower(power);
    }

    // Update is called once per frame
    void Update()
    {
        // The timer also runs while not fighting, so a fighter may strike on its first fighting
        // frame.
        timeSinceAttack += Time.deltaTime;

        if (isFighting && !isDead) {
            if (timeSinceAttack >= attackSpeed) {
                // Reset to zero rather than reduced by attackSpeed, so any time over the interval
                // is dropped.
                timeSinceAttack = 0;
                attack();
                
            }
        }

    }

    void attack() {
        // newEnemy leaves target null once the enemy team is empty, and that also marks the enemy
        // team allDead.
        if (target == null || target.isDead) {
            newEnemy();
        }

        if (target != null) {
            // The integer Random.Range excludes its upper bound, so this adds 1 to dice. With dice
            // 6 a hit does 3 + 1..6 = 4..9, or 12..27 on a crit.
            float damage = dice / 2f + Random.Range(1, dice + 1);

            if (Random.Range(0f, 1f) < critChance) {
                print("CRIT");
                critStars.Play();
                damage *= critMult;
            }

            bool killed = target.takeDamage(damage);
            if (killed) {
                print("MURDER");
                // Clearing the target makes the next attack ask the enemy team for a new one.
                target = null;
            }
            // A bard earns two reputation for every attack that has a target, whether or not it
            // kills.
            if (isBard) {
                team.addReputation(2);
            }
        }
    }

    bool takeDamage(float damage){
        currentHp -= damage;
        // Death needs health strictly below zero, so landing exactly on 0 leaves the fighter alive
        // and fully red.
        if (currentHp < 0) {
            isDead = true;
            sprite.sprite = deadSprite;
            sprite.color = Color.white;
            if (isPrisoner) {
                team.addReputation(10);
            }
            return true;
        }
        else {
            // Green and blue shrink with the remaining health fraction, so at half health the
            // color is (1, 0.5, 0.5).
            sprite.color = new Color(1f, currentHp / maxHp, currentHp / maxHp);
            return false;
        }
    }

    void newEnemy() {
        target = enemyTeam.getRandomCombatant();
    }
}
