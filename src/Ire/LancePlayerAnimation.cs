/*
 * Drives the Animator of a lance-wielding player that has two stances, normal and guard. The
 * "Stance" value in curStanceTo eases toward the target in stanceTo, and the checks for run speed,
 * skills, evade clips, guarding, relax and combo reporting branch on whether curStanceTo has
 * reached 1. SetMecanim attaches callbacks to named animator states to clear state on entry, open
 * and close command windows, charge the guard skill and hook QuickEvade, and SetAttackCombo adds
 * the combo steps. Commands enter through SetCommand: Evade is reserved and later turned into a
 * step clip by QuickEvade, Guard toggles the stance through StanceTo, and any other command goes
 * to the base class.
 */
using UnityEngine;
using System;

namespace Ire
{
	public class LancePlayerAnimation : PlayerAnimation
	{
		/// <summary>
		/// Smoothed stance value fed to the "Stance" parameter, running from 0 (normal) to 1
		/// (guard); the guard checks compare it with exactly 1, which holds only once it has
		/// snapped to the target.
		/// </summary>
		float curStanceTo = 0;
		/// <summary>
		/// Target stance: 1 is set when Change_Stance is entered, and 0 is set by StanceTo and Die.
		/// </summary>
		float stanceTo = 0;
		
		/// <summary>
		/// Full-path hashes, so they can be compared with AnimatorStateInfo.fullPathHash and passed
		/// to Animator.Play.
		/// </summary>
		protected int guardCharge_State = Animator.StringToHash("Base Layer.Guard_Charge");
		protected int guardSkill1_State = Animator.StringToHash("Base Layer.Guard_Skill1");
		protected int guardSkill2_State = Animator.StringToHash("Base Layer.Guard_Skill2");
		protected int guardSkill3_State = Animator.StringToHash("Base Layer.Guard_Skill3");
		
		/// <summary>
		/// Step states for the normal stance; QuickEvade plays them while curStanceTo is below 1,
		/// and IsEvading reports them.
		/// </summary>
		int normal_ForwardStep_State = Animator.StringToHash("Base Layer.Evade.Normal_ForwardStep");
		int normal_BackStep_State = Animator.StringToHash("Base Layer.Evade.Normal_BackStep");
		int normal_LeftStep_State = Animator.StringToHash("Base Layer.Evade.Normal_LeftStep");
		int normal_RightStep_State = Animator.StringToHash("Base Layer.Evade.Normal_RightStep");
		
		/// <summary>
		/// Step states for the guard stance, also counted by IsGuarding.
		/// </summary>
		int guard_ForwardStep_State = Animator.StringToHash("Base Layer.Evade.Guard_ForwardStep");
		int guard_BackStep_State = Animator.StringToHash("Base Layer.Evade.Guard_BackStep");
		int guard_LeftStep_State = Animator.StringToHash("Base Layer.Evade.Guard_LeftStep");
		int guard_RightStep_State = Animator.StringToHash("Base Layer.Evade.Guard_RightStep");
		
		
		protected override void Awake()
		{
			// Set before base.Awake so anything that runs there already sees the lance type.
			itemType = ItemType.Lance;
			base.Awake();	
		}
		
		protected override void SetMecanim()
		{
			if( states == null )
				return;
				
			if( initMecanim == false )
				return;
			
			base.SetMecanim();
			
			// Each evaluation moves curStanceTo toward stanceTo by 10*deltaTime of the gap and
			// snaps once the gap is under 0.01, because Lerp alone never lands exactly on the
			// target. Example: from 0.9 toward 0 with deltaTime 0.02, the step factor is 0.2,
			// giving 0.72.
			states[()	=>
			{
				if( Mathf.Abs(curStanceTo-stanceTo) < 0.01f )
				{
					curStanceTo = stanceTo;
				}
				else
				{
					curStanceTo = Mathf.Lerp(curStanceTo, stanceTo, Time.deltaTime*10);
				}
							
				return curStanceTo;
					
			}] = "Stance";
			
			// Entering Change_Stance sets both values to 1, so guard stance takes effect at once
			// with no easing.
			states["Base Layer.Change_Stance"].
			TransitionIn( 	() =>
			{
				stanceTo = 1f;
				curStanceTo = 1;
			});
			
			#region"Guard"
			// The guard charge clears state on entry, starts charging at 0.1 and adds the charge
			// when the state is left.
			states["Base Layer.Guard_Charge"].
			TransitionIn( 	ClearAll ).
			At(0.1f, 	StartCharge ).
			TransitionOut( AddCharge ); 
				
			states["Base Layer.Guard_Skill1"].
			TransitionIn( ClearAll ); 
			
			states["Base Layer.Guard_Skill2"].
			TransitionIn( ClearAll ); 
			
			states["Base Layer.Guard_Skill3"].
			TransitionIn( ClearAll ); 
			
			states["Base Layer.Change_Stance"].
			TransitionIn( ClearAll ); 
			#endregion
			
			#region"Defense"
			// Back release and hit reactions hook QuickEvade past a per-state point, so a reserved
			// evade can cut the reaction short.
			states["Base Layer.Back_Release"].
			Start( SetCmdDirection ).
			TransitionIn( OnAnimatorTransitionIn ).
			After(0.6f, QuickEvade ); 
			
			
			states["Base Layer.Hit.Hit1"].
			Start( SetCmdDirection ).
			TransitionIn( ClearAll ).
			After(0.6f, QuickEvade ); 
			
			states["Base Layer.Hit.Hit2"].
			Start( SetCmdDirection ).
			TransitionIn( ClearAll ).
			After(0.5f, QuickEvade ); 
			
			states["Base Layer.Hit.Hit3"].
			Start( SetCmdDirection ).
			TransitionIn( ClearAll ).
			After(0.7f, QuickEvade ); 
			
			states["Base Layer.Hit.Explode"].
			Start( SetCmdDirection ).
			TransitionIn( ClearAll ).
			After(0.7f, QuickEvade ); 
			#endregion
			
			#region"Evade"
			// All four normal steps share one setup: a command window between 0.3 and 0.7 and
			// UpdateEvadeForward on each update.
			states[	"Base Layer.Evade.Normal_ForwardStep",
				"Base Layer.Evade.Normal_BackStep",
				"Base Layer.Evade.Normal_LeftStep",
				"Base Layer.Evade.Normal_RightStep"].
			Start( SetCmdDirection ).
			TransitionIn( ClearAll ).
			At(0.3f, StartCommand).
			At(0.7f, EndCommand).
			Update( UpdateEvadeForward );
			
			states[	"Base Layer.Evade.Guard_ForwardStep",
				"Base Layer.Evade.Guard_BackStep",
				"Base Layer.Evade.Guard_LeftStep",
				"Base Layer.Evade.Guard_RightStep"].
			Start( SetCmdDirection ).
			TransitionIn( ClearAll ).
			At(0.3f, StartCommand).
			At(0.7f, EndCommand).
			Update( UpdateEvadeForward );

			states["Base Layer.Attack.Evade_Attack"].
			Start( SetCmdDirection ).
			TransitionIn( OnAnimatorTransitionIn ).
			At(0.3f, StartCommand).
			At(0.75f, EndCommand);
			#endregion
			
			#region"Normal"
			// Pierce_001, Pierce_002, Shield_002 and Shield_003 open a command window from 0.4 to
			// 0.75; Pierce_003 to Pierce_005 and Shield_001 only clear on entry and hook
			// QuickEvade.
			states["Base Layer.Attack.Normal_Pierce_001"].
			Start( SetCmdDirection ).
			TransitionIn( OnAnimatorTransitionIn ).
			At(0.4f, StartCommand).
			At(0.75f, EndCommand).
			After(0.3f,  QuickEvade );
			
			states["Base Layer.Attack.Normal_Pierce_002"].
			Start( SetCmdDirection ).
			TransitionIn( OnAnimatorTransitionIn ).
			At(0.4f, StartCommand).
			At(0.75f, EndCommand).
			After(0.3f,  QuickEvade );
			
			states["Base Layer.Attack.Normal_Pierce_003"].
			Start( SetCmdDirection ).
			TransitionIn( ClearAll ).
			After(0.2f,  QuickEvade );
			
			states["Base Layer.Attack.Normal_Pierce_004"].
			Start( SetCmdDirection ).
			TransitionIn( ClearAll ).
			After(0.6f,  QuickEvade );
			
			states["Base Layer.Attack.Normal_Pierce_005"].
			Start( SetCmdDirection ).
			TransitionIn( ClearAll ).
			After(0.2f,  QuickEvade );
			
			states["Base Layer.Attack.Normal_Shield_001"].
			Start( SetCmdDirection ).
			TransitionIn( ClearAll ).
			After(0.2f,  QuickEvade );
			
			states["Base Layer.Attack.Normal_Shield_002"].
			Start( SetCmdDirection ).
			TransitionIn( OnAnimatorTransitionIn ).
			At(0.4f, StartCommand).
			At(0.75f, EndCommand).
			After(0.2f,  QuickEvade );
			
			states["Base Layer.Attack.Normal_Shield_003"].
			Start( SetCmdDirection ).
			TransitionIn( OnAnimatorTransitionIn ).
			At(0.4f, StartCommand).
			At(0.75f, EndCommand).
			After(0.2f,  QuickEvade );
			#endregion
			
			#region "Guard Attack"
			// Guard attacks open their command window earlier, at 0.3.
			states["Base Layer.Attack.Guard_Pierce_001"].
			Start( SetCmdDirection ).
			TransitionIn( OnAnimatorTransitionIn ).
			At(0.3f, StartCommand).
			At(0.75f, EndCommand).
			After(0.2f,  QuickEvade );
			
			states["Base Layer.Attack.Guard_Pierce_002"].
			Start( SetCmdDirection ).
			TransitionIn( OnAnimatorTransitionIn ).
			At(0.3f, StartCommand).
			At(0.75f, EndCommand).
			After(0.2f,  QuickEvade );
			
			states["Base Layer.Attack.Guard_Pierce_004"].
			Start( SetCmdDirection ).
			TransitionIn( ClearAll ).
			After(0.2f,  QuickEvade );

			states["Base Layer.Attack.Guard_Shield_001"].
			Start( SetCmdDirection ).
			TransitionIn( OnAnimatorTransitionIn ).
			At(0.3f, StartCommand).
			At(0.7f, EndCommand).
			After(0.2f,  QuickEvade );
			
			states["Base Layer.Attack.Guard_Pierce_003"].
			Start( SetCmdDirection ).
			TransitionIn( ClearAll ).
			After(0.2f,  QuickEvade );
			#endregion
			
			#region"Skill"
			// Skills have no command window; QuickEvade is hooked from a later point for each
			// skill level.
			states["Base Layer.Skill1"].
			TransitionIn( OnAnimatorTransitionIn ).
			After(0.5f, QuickEvade );
			
			states["Base Layer.Skill2"].
			TransitionIn( OnAnimatorTransitionIn ).
			After(0.6f, QuickEvade );
			
			states["Base Layer.Skill3"].
			TransitionIn( OnAnimatorTransitionIn ).
			After(0.7f, QuickEvade );
			#endregion
		}
		
		/// <summary>
		/// Two chains are set up: Attack1 starts at Pierce_001, continues at Pierce_002 and ends at
		/// Pierce_003, 004 or 005; Attack2 starts at Shield_002, continues at Shield_003 and ends
		/// at Shield_001. Each end state clears the combo when it is left.
		/// </summary>
		protected override void SetAttackCombo()
		{
			states["Base Layer.Attack.Normal_Pierce_001"].
			At(0.2f, ()=>{

				StartCombo( Command.Attack1 );
			} );
			
			states["Base Layer.Attack.Normal_Pierce_002"].
			At(0.2f, ()=>{
				
				MidCombo( Command.Attack1 );
			} );
			
			states["Base Layer.Attack.Normal_Pierce_004"].
			At(0.2f, ()=>{
				
				EndCombo( Command.Attack1 );
			} ).
			TransitionOut(()=>{
				
				ClearCombo();
			} );
			
			states["Base Layer.Attack.Normal_Shield_001"].
			At(0.2f, ()=>{
				
				EndCombo( Command.Attack2 );
			} ).
			TransitionOut(()=>{
				
				ClearCombo();
			} );
			
			states["Base Layer.Attack.Normal_Shield_002"].
			At(0.2f, ()=>{
				
				StartCombo( Command.Attack2 );
			} );
			
			states["Base Layer.Attack.Normal_Shield_003"].
			At(0.2f, ()=>{
				
				MidCombo( Command.Attack2 );
			} );

            states["Base Layer.Attack.Normal_Pierce_005"].
            At(0.2f, () =>
            {

                EndCombo(Command.Attack1);
            }).
            TransitionOut(() =>
            {

                ClearCombo();
            });

            states["Base Layer.Attack.Normal_Pierce_003"].
            At(0.2f, () =>
            {

                EndCombo(Command.Attack1);
            }).
            TransitionOut(() =>
            {

                ClearCombo();
            });
		}
		
		/// <summary>
		/// Runs only while the player is not stiff, has no current command and is neutral.
		/// </summary>
		protected override void UpdateNeutral()
		{
			if( stiff > 0 )
				return;
				
			if( curCommand != Command.None )
				return;
					
			if( IsNeutral() == false )
				return;
			
			UpdateForward();
			
			// With no input, speed decays at a factor of 20*deltaTime until it is 0.1 or less,
			// then Stop is called, and the run blend is zeroed right away.
			if( velocity == Vector3.zero )
			{
				if( curSpeed > 0.1f )
				{
					curSpeed = Mathf.Lerp(curSpeed, 0, Time.deltaTime*20);
				}
				else
				{
					Stop();
				}
				
				runAniTo = Vector2.zero;
				curRunAni = Vector2.zero;
			}
			else
			{
                // Guard stance runs with smaller RunTo values (0.7 and 0.5) than normal stance (1
                // and 0.8).
                if (curStanceTo < 1 )
				{
					RunTo(velocity, 1f, 0.8f );
				}
				else
				{
					RunTo(velocity, 0.7f, 0.5f );
				}
			}
			
			
			StartCommand();
			
			
			// A reserved command left from an earlier action ends the command window that was just
			// opened.
			if( reservedCmd != null )
			{
				if( reservedCmd.command != Command.None )
				{
					EndCommand();
				}
			}
		}
		
		/// <summary>
		/// Turns a reserved Evade into a step clip. Hooks on states call it, and it does nothing
		/// while a command is active or a step is already playing.
		/// </summary>
		void QuickEvade()
		{
			if( owner.HP.IsAlive == false )
			{
				// A dead player drops any reservation.
				reservedCmd = null;
				return;
			}
			
			if( owner.Stamina.IsEnough(0) == false )
				return;
		
			if( curCommand != Command.None )
				return;
					
			
			if( IsEvading() == true )
				return;
			
			if( reservedCmd == null )
			{
				// With no reservation yet, an empty one is created and nothing plays on this call.
				reservedCmd = new ReservedCmd();		
			}
			else
			{
				if( reservedCmd.command == Command.Evade )
				{
					// EvadeTo sets curCommand to a step; if the stamina check fails there,
					// curCommand stays None, no clip plays, but the reservation is still cleared
					// below.
					EvadeTo( reservedCmd.direction );
					
					if( curStanceTo < 1 )
					{
						switch( curCommand )
						{
							case Command.ForwardStep:
								// Each clip plays from its start on layer 0, picked from the
								// normal or guard set by the current stance.
								animator.Play( normal_ForwardStep_State, 0, 0);
								break;
								
							case Command.BackStep:
								animator.Play( normal_BackStep_State, 0, 0);
								break;
								
							case Command.LeftStep:
								animator.Play( normal_LeftStep_State, 0, 0);
								break;
								
							case Command.RightStep:
								animator.Play( normal_RightStep_State, 0, 0);
								break;
						}
					}
					else
					{
						switch( curCommand )
						{
							case Command.ForwardStep:
								animator.Play( guard_ForwardStep_State, 0, 0);
								break;
								
							case Command.BackStep:
								animator.Play( guard_BackStep_State, 0, 0);
								break;
								
							case Command.LeftStep:
								animator.Play( guard_LeftStep_State, 0, 0);
								break;
								
							case Command.RightStep:
								animator.Play( guard_RightStep_State, 0, 0);
								break;
						}
					}
	
	
					reservedCmd = null;
				}
			}
		}
		
		protected override void ApplyCommand(Vector3 direction, Command cmd)
		{
			if( owner.HP.IsAlive == false )
			{
				return;
			}
			
			// The base handles the command first; Evade then also maps its direction to a step.
			base.ApplyCommand (direction, cmd);
			
			switch( cmd )
			{
				case Command.Evade:
					{
						EvadeTo(direction);
					}
					break;
			}
		}
		
		protected override void StartSkill()
		{
			if( owner.HP.IsAlive == false )
			{
				return;
			}
			
			if( IsNeutral() == false )
				return;
		
			if( IsSkilling() == true )
				return;
			
			if( owner.Stamina.IsEnough(0) == false )
				return;
		
			// Normal stance uses the base skill. Guard stance starts a cooldown of 30 for Skill1
			// and, only if that succeeds, resets the charge count and plays the guard charge from
			// its start.
			if( curStanceTo < 1 )
			{
				base.StartSkill();
			}
			else
			{
				if( owner.StartSkillCoolTime( Command.Skill1, 30) == true )
				{
					SetChargeCount(-1);
					animator.Play( guardCharge_State, 0, 0);
				}
			}
		}
		
		protected override void FireSkill()
		{
			// Nothing fires without at least one charge.
			if( chargeCount < 1 )
				return;
			
			if( curStanceTo < 1 )
			{
				base.FireSkill();
			}
			else
			{
				// Charges 1 to 3 pick the guard skill level; 4 or more plays no clip, but the
				// count is still reset and the owner is still notified.
				switch(chargeCount )
				{
				case 1:
					animator.Play( guardSkill1_State, 0, 0);
					break;
					
				case 2:
					animator.Play( guardSkill2_State, 0, 0);
					break;
				
				case 3:
					animator.Play( guardSkill3_State, 0, 0);
					break;
					
				case 4:
					break;				
				}
				
				SetChargeCount(-1);
				
				if( owner != null )
					owner.OnFireSkill();
			}
		}
		
		/// <summary>
		/// Maps a world direction to a step relative to the player's facing, working on the
		/// horizontal plane only.
		/// </summary>
		void EvadeTo(Vector3 to)
		{
			if( owner.Stamina.IsEnough(0) == false )
				return;
			
			Vector3 f = owner.CachedTransform.forward;
			f.y = 0;
			f.Normalize();
			
			Vector3 r = owner.CachedTransform.right;
			r.y = 0;
			r.Normalize();
			
			Vector3 t = to;
			t.y = 0;
			t.Normalize();
			
			// No horizontal input means a back step.
			if( t == Vector3.zero)
			{
				cmdDirection = Vector3.zero;
				curCommand = Command.BackStep;
			}
			else
			{
				float dotF = Vector3.Dot(t, f);
				float dotR = Vector3.Dot(t, r);
				
				// Forward or back needs |dotF| above 0.8 (about 37° of facing); otherwise the sign
				// of dotR picks left or right beyond 0.2. Example: input 45° between forward and
				// right gives dotF ≈ 0.71, which is not above 0.8, and dotR ≈ 0.71, which is above
				// 0.2, so RightStep.
				float dashDot = 0.8f;
				float stepDot = 1f - dashDot;
				
				if( dotF > dashDot )
				{
					cmdDirection = Vector3.zero;
					curCommand = Command.ForwardStep;
				}
				else if( dotF < -dashDot )
				{
					cmdDirection = Vector3.zero;
					curCommand = Command.BackStep;
				}
				else if( dotR < -stepDot )
				{
					cmdDirection = Vector3.zero;
					curCommand = Command.LeftStep;
				}
				else if( dotR > stepDot )
				{
					cmdDirection = Vector3.zero;
					curCommand = Command.RightStep;
				}
			}
		}
		
		public override bool IsGuarding()
		{
			// Guarding holds only in full guard stance, and only in idle, run, defense0 or a guard
			// step.
			if( curStanceTo == 1 )
			{
				AnimatorStateInfo aniStateInfo = animator.GetCurrentAnimatorStateInfo(0);
				
				if( aniStateInfo.fullPathHash == idle_State
					|| aniStateInfo.fullPathHash == run_State
					|| aniStateInfo.fullPathHash == defense0_State)
				{
					return true;
				}
				
				if( aniStateInfo.fullPathHash == guard_ForwardStep_State
					|| aniStateInfo.fullPathHash == guard_BackStep_State
					|| aniStateInfo.fullPathHash == guard_LeftStep_State
					|| aniStateInfo.fullPathHash == guard_RightStep_State)
				{
					return true;
				}
				
			}
			return false;
		}
		
		public override bool IsEvading()
		{
			// Both step sets count as evading before the base check is asked.
			AnimatorStateInfo aniStateInfo = animator.GetCurrentAnimatorStateInfo(0);
			
			if( aniStateInfo.fullPathHash == normal_ForwardStep_State
				|| aniStateInfo.fullPathHash == normal_BackStep_State
				|| aniStateInfo.fullPathHash == normal_LeftStep_State
				|| aniStateInfo.fullPathHash == normal_RightStep_State)
			{
				return true;
			}
			
			if( aniStateInfo.fullPathHash == guard_ForwardStep_State
				|| aniStateInfo.fullPathHash == guard_BackStep_State
				|| aniStateInfo.fullPathHash == guard_LeftStep_State
				|| aniStateInfo.fullPathHash == guard_RightStep_State)
			{
				return true;
			}
			
			return base.IsEvading();
		}
		
		protected override bool IsSkilling()
		{
			AnimatorStateInfo aniStateInfo = animator.GetCurrentAnimatorStateInfo(0);
			
			
			// Counting the guard charge and guard skills as skilling stops StartSkill from
			// restarting the charge mid-skill.
			if( aniStateInfo.fullPathHash == guardSkill1_State 
				 || aniStateInfo.fullPathHash == guardSkill2_State
				 || aniStateInfo.fullPathHash == guardSkill3_State
				 || aniStateInfo.fullPathHash == guardCharge_State)
			{
				return true;
			}
			
			return base.IsSkilling();
		}
		
		public override void SetCommand (Vector3 vel, Command cmd)
		{
			// Evade is reserved rather than applied at once, and Guard toggles the stance.
			switch( cmd )
			{
				case Command.Evade:
					ReserveCommand(vel, cmd);
					break;
				
				case Command.Guard:
					StanceTo(vel);
					break;
				
				default:
					base.SetCommand (vel, cmd);
					break;
			}
		}
		
		protected void StanceTo(Vector3 dir)
		{
			if( owner.HP.IsAlive == false )
			{
				return;
			}
			
			if( IsNeutral() == false )
				return;
			
			// From normal stance this only sets the Guard command; stanceTo becomes 1 when
			// Change_Stance is entered.
			if( stanceTo == 0 )
			{
				curCommand = Command.Guard;			
			}
			else
			{
				// Leaving guard drops curStanceTo to 0.9, so every exact-1 guard check fails at
				// once while the parameter eases down to 0.
				stanceTo = 0;
				
				curStanceTo = 0.9f;
			}
		}
		
		public override void Die ()
		{
			base.Die ();
			// Both values are reset so the next use starts in normal stance.
			stanceTo = 0;
			curStanceTo = 0;
		}
		
		public override float GetRelax()
		{
			AnimatorStateInfo aniStateInfo = animator.GetCurrentAnimatorStateInfo(0);
			
			if( curStanceTo == 1 )
			{
				// Full guard stance reports a relax value of 0.7 while idle or running.
				if (aniStateInfo.fullPathHash == idle_State
				    || aniStateInfo.fullPathHash == run_State )
				{
					return 0.7f;
				}
			}
			
			return base.GetRelax();
		}
		
		protected override void SetCombo(ComboType combo_type, Command cmd)
		{
			if( owner.HP.IsAlive == false )
			{
				ClearCombo();
				return;
			}
			
			// The owner is told whether the combo happened in full guard stance.
			if( owner != null )
				owner.SetCombo( combo_type, cmd, curStanceTo == 1 ? true : false );
		}
	}
}
