/*
 * Tracks a character's health, filters incoming hits, and reports damage and deaths through two
 * callbacks. TakeDamage passes a chain of early exits (spawn grace, dead, non-positive damage, hit
 * cooldown, immunity, game ending), then updates missions, hit feedback and the last-attacker
 * record before scaling and subtracting damage; reaching zero calls Die. Respawn clears the
 * attacker record, refills health and restarts the timers that Update advances every frame.
 */
using UnityEngine;
using System;

public class CharacterHealth : MonoBehaviour
{
	[HideInInspector] private float maxHealth = 100f;
	public float currentHealth;
	public float sinceSpawn = 0;
	public float sinceDamage = 0;
	[SerializeField] CharacterInformation info;
	[SerializeField] CharacterFighting fighting;
	public UISprite sprHealthBar;
	public bool EndingGame;
	public bool CanTakeDamage = true;

	private float headshotMultiplier = 1.8f;
	private float sinceLastEnemyAttack;
	CharacterInformation lastEnemyAttack = null;
	public float damageReduceMultiplier = 1;
	
	public Action<CharacterInformation, float> OnStickmanTakeDamage;
	public Action<CharacterInformation, CharacterInformation> OnStickmanDie;

	void Update()
	{
		sinceSpawn += Time.deltaTime;
		sinceDamage += Time.deltaTime;
		sinceLastEnemyAttack += Time.deltaTime;
	}

	public void SetMaxHealth(float value)
	{
		this.maxHealth = value;
	}

	public void TakeDamage(float damage, CharacterInformation attacker, bool isHeadShot)
	{
		// Ignores all damage for the first half second after Respawn resets this timer.
		if (sinceSpawn < 0.5f) return;
		if (!info.isAlive) return;
		if (damage <= 0) return;

		// nếu vừa mới đánh 0.1s
		// và damage bé hơn 500 thì trừ
		// (cái này khắc phục về bug)
		if (sinceDamage <= 0.1f)
		{
			// Hits of 500 or more, such as the 1000 dealt by kill-on-touch surfaces, still get
			// through inside the cooldown.
			if (damage < 500)
				return;
		}
		if (!CanTakeDamage) return;
		if (EndingGame)
			return;

		// phát triển nhiệm vụ
		if (attacker != null && attacker == Game.instance.playerController.info)
		{
			Game.instance.dailyMission.AddMissionProgress(MissionType.DealDamage, damage);
			if (isHeadShot)
			{
				Game.instance.dailyMission.AddMissionProgress(MissionType.Headshot, 1);
			}
		}

		info.ShowHit();
		sinceDamage = 0f;
		info.PlayGetHit();

		// cập nhật kẻ gây thương tích lần cuối
		// nếu kẻ tấn công không phải là chính mình;
		if (attacker != null)
		{
			sinceLastEnemyAttack = 0;
			lastEnemyAttack = attacker;
		}

		// Example: a 15 damage headshot becomes 27 here; the callback at the end receives 27,
		// while health loses 27 times damageReduceMultiplier.
		if (isHeadShot)
		{
			damage *= headshotMultiplier;
			if (attacker != null)
				attacker.headShots++;
		}

		// Demo characters still flash and play the hit sound, but lose no health and show no
		// damage number.
		if (!info.isDemo)
		{
			currentHealth -= damage * damageReduceMultiplier;
			Game.instance.damageDisplay.OnTakeDamage(damage * damageReduceMultiplier, isHeadShot, info.headTransform.position);
		}

		ShowHealthBar();
		if (currentHealth <= 0)
		{
			Die(attacker);
		}

		if (OnStickmanTakeDamage != null)
			OnStickmanTakeDamage(attacker, damage);
	}

	public void Die(CharacterInformation attacker)
	{
		info.PlayDie();
		info.isAlive = false;

		// mất vũ khí khi chết
		fighting.DropWeapon();

		CharacterInformation trueAttacker = null;

		// With no direct attacker, as in a kill-on-touch death, the kill goes to whoever last hit
		// this character within the past 5 seconds; otherwise the callback gets a null killer.
		if (attacker != null)
		{
			attacker.kills++;
			trueAttacker = attacker;
		}
		else if (lastEnemyAttack != null && sinceLastEnemyAttack < 5)
		{
			lastEnemyAttack.kills++;
			trueAttacker = lastEnemyAttack;
		}

		if (OnStickmanDie != null)
			OnStickmanDie(info, trueAttacker);
	}

	public void Respawn(float newHealth)
	{
		sinceLastEnemyAttack = 0;
		lastEnemyAttack = null;

		// hồi sinh;
		info.isAlive = true;
		// A non-positive value keeps the previous maximum.
		if (newHealth > 0)
			maxHealth = newHealth;
		currentHealth = maxHealth;
		sinceSpawn = 0f;
		sinceDamage = 0f;

		info.isFallen = 0f;

		ShowHealthBar();
	}

	public void HealStickman()
	{
		currentHealth = maxHealth;
		ShowHealthBar();
	}

	private void ShowHealthBar()
	{
		if (sprHealthBar != null)
		{
			// Example: 40 of 100 health gives a fill of 0.4.
			sprHealthBar.fillAmount = currentHealth / maxHealth;
		}
	}
}
