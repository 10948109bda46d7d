/*
 * Drives the player's stickman through its CharacterMovement, CharacterFighting, CharacterStep and
 * AIController, which SetControl looks up, so SetControl must run before the other methods. Each
 * frame, while shown, alive and unfrozen, the joystick aims and runs the stickman and a held
 * attack button attacks. Clicks jump or spend a power-up, and each power-up refreshes the in-game
 * counter. A freeze holds every other living player and a coroutine releases them freezeTime
 * seconds later.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's controls: the joystick moves and aims, the attack button is held to attack, the
/// jump button is tapped, and the power-up buttons spend their saved counts.
/// </summary>
public class Controller : MonoBehaviour
{
	public CharacterInformation info;
	public GameJoystick joystick;
	public GameObject buttonsGroup;
	public float immortalTime = 5f;
	public float freezeTime = 4f;

	private Game game;
	private CharacterMovement movement;
	private CharacterFighting fighting;
	private CharacterStep step;
	private AIController jumper;
	private bool canControl;
	private bool attackHeld;
	private Coroutine freezeCoro;

	public void SetControl(CharacterInformation info, Game game)
	{
		this.info = info;
		this.game = game;
		movement = info.GetComponent<CharacterMovement>();
		fighting = info.GetComponent<CharacterFighting>();
		step = info.GetComponent<CharacterStep>();
		// The player's own AIController is disabled; its jump rules serve the jump button.
		jumper = info.GetComponent<AIController>();
	}

	public void HideController(bool hideJoystick)
	{
		canControl = false;
		// Clearing the held flag means a press still down when the buttons hide does not start
		// attacking again on ShowController.
		attackHeld = false;
		buttonsGroup.SetActive(false);
		if (hideJoystick)
			game.joystickObject.SetActive(false);
	}

	public void ShowController()
	{
		canControl = true;
		buttonsGroup.SetActive(true);
	}

	private bool CanAct
	{
		// canControl is false until ShowController runs, so a new controller does nothing before
		// its buttons are shown.
		get { return canControl && info != null && info.isAlive && !info.freeze; }
	}

	private void Update()
	{
		if (!CanAct)
			return;

		Vector2 value = joystick.Value;
		// Aiming takes any tilt, even one inside the 0.2 dead zone that does not run.
		if (value != Vector2.zero)
			info.aimHelper.JoystickAim(value);
		if (Mathf.Abs(value.x) > 0.2f)
		{
			step.PlayRunAnimation();
			// Only the sign is passed, so every tilt past the dead zone runs at the same force:
			// for example, x = 0.35 and x = 1 both call Move(1).
			movement.Move(Mathf.Sign(value.x));
		}
		else
			step.StopRunAnimation();

		if (attackHeld)
			fighting.Attack();
	}

	public void PressAttack(bool isPressed)
	{
		attackHeld = isPressed;
	}

	public void ClickJump()
	{
		if (CanAct)
			jumper.AIJump();
	}

	public void ClickHeal()
	{
		// The count is checked before it is taken, so this path never drives a saved count below
		// zero.
		if (!CanAct || PersistenData.HealPowerUps <= 0)
			return;
		PersistenData.HealPowerUps--;
		info.Heal();
		game.ingameUI.ShowPowerUpCount();
	}

	public void ClickImmortal()
	{
		if (!CanAct || PersistenData.ImmoPowerUps <= 0)
			return;
		PersistenData.ImmoPowerUps--;
		info.Immortal(immortalTime);
		game.ingameUI.ShowPowerUpCount();
	}

	public void ClickFreeze()
	{
		if (!CanAct || PersistenData.FreezePowerUps <= 0)
			return;
		PersistenData.FreezePowerUps--;
		foreach (CharacterInformation enemy in game.players)
		{
			if (enemy != info && enemy.isAlive)
			{
				enemy.Freeze(true);
				enemy.GetComponent<CharacterParticles>().PlayFreezeEffect(enemy.mainRig.position);
			}
		}
		if (freezeCoro != null)
			StopCoroutine(freezeCoro);
		freezeCoro = StartCoroutine(coroDeFreeze());
		game.ingameUI.ShowPowerUpCount();
	}

	IEnumerator coroDeFreeze()
	{
		yield return new WaitForSeconds(freezeTime);
		foreach (CharacterInformation enemy in game.players)
		{
			if (enemy != info)
				enemy.DeFreeze();
		}
	}

	public void Revive()
	{
		info.tweener.transform.position = game.revivePos;
		info.GetComponent<CharacterHealth>().Respawn(-1);
		ShowController();
	}
}
