/*
 * Maps each passive key string to a matching pair of apply and remove handlers, and holds those
 * handlers. Each handler acts on one player, looked up by number through
 * PlayersManagementSystem.instance. SetPassiveEffect adds a pair to the PassiveBonus's
 * passiveEffect and removePassiveEffect delegates, and the bonus later invokes them with a player
 * number. Most handlers only set or clear one bool on the player's manager, so the behaviour
 * itself is left to whatever reads that bool. BigSword and the blast-size handlers instead change
 * sword scale or the beam shot's particle sizes directly, so their values only return to the start
 * when each apply is matched by its remove.
 */
using System.Collections.Generic;

namespace PlayerItems {
    public static class PlayerItemPassives {
        
        static Dictionary<string, int> steamStatDictionary;
        
        /// <summary>
        /// Picks the handler pair by exact, case-sensitive comparison of mod.Passive. A key with no
        /// case, or a null Passive, matches nothing, so the bonus gets no handlers and invoking its
        /// delegates does nothing new. Because += appends to a multicast delegate, calling this
        /// twice on the same bonus subscribes each handler twice, and one invocation then runs it
        /// twice. For BIGSWORD that means a doubled scale change.
        /// </summary>
        public static void SetPassiveEffect(PassiveBonus mod) {
            switch(mod.Passive) {
                // BIGSWORD's handlers multiply and divide the current scale, so every apply needs
                // exactly one remove for the sword to end at its starting size.
                case "BIGSWORD":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(BigSword);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveBigSword);
                    break;
                // SHIELD and the status keys below only toggle manager flags, so the order of
                // apply and remove calls matters only for the final bool value.
                case "SHIELD":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(Shield);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveShield);
                    break;
                case "SLOW":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(Slow);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveSlow);
                    break;
                case "STUN":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(Stun);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveStun);
                    break;
                case "BURN":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(Burn);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveBurn);
                    break;
                case "SHOCK":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(Shock);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveShock);
                    break;
                case "WEAKNESS":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(Weakness);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveWeakness);
                    break;
                case "EXPLODING":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(Exploding);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveExploding);
                    break;
                case "INFECT":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(Infect);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveInfect);
                    break;
                case "DEATHPAUSE":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(DeathPause);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveDeathPause);
                    break;
                // Each thorns key has its own flag, so the plain and element variants can be held
                // and removed independently.
                case "THORNS":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(Thorns);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveThorns);
                    break;
                case "BURNTHORNS":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(BurnThorns);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveBurnThorns);
                    break;
                case "SLOWTHORNS":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(SlowThorns);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveSlowThorns);
                    break;
                case "STUNTHORNS":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(StunThorns);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveStunThorns);
                    break;
                case "SHOCKTHORNS":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(ShockThorns);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveShockThorns);
                    break;
                case "SUPERTHORNS":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(SuperThorns);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveSuperThorns);
                    break;
                case "DASHDAMAGE":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(DashDamage);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveDashDamage);
                    break;
                case "DASHSHIELD":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(DashShield);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveDashShield);
                    break;
                case "DASHFIRE":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(DashFire);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveDashFire);
                    break;
                // SUPERBLASTDAMAGE subscribes the same SuperBlastSize pair as SUPERBBLASTSIZE.
                // Both keys therefore resize the beam shot identically and set no damage flag of
                // their own.
                case "SUPERBLASTDAMAGE":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(SuperBlastSize);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveSuperBlastSize);
                    break;
                // BLASTSIZE is the only blast-size key whose handlers also set and clear
                // hasBlastSize.
                case "BLASTSIZE":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(BlastSize);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveBlastSize);
                    break;
                // Only a Passive string with exactly this spelling, including the doubled B,
                // reaches this case.
                case "SUPERBBLASTSIZE":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(SuperBlastSize);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveSuperBlastSize);
                    break;
                // The AoE keys toggle flags only, so AOESIZE changes no size value here.
                case "AOEDAMAGE":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(AoEDamage);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveAoEDamage);
                    break;
                case "HPREGEN":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(HPRegen);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveHPRegen);
                    break;
                case "SHIELDREGEN":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(ShieldRegen);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveShieldRegen);
                    break;
                case "AOESTUN":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(AoEStun);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveAoEStun);
                    break;
                case "AOESLOW":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(AoESlow);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveAoESlow);
                    break;
                case "AOEBURN":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(AoEBurn);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveAoEBurn);
                    break;
                case "AOESHOCK":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(AoEShock);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveAoEShock);
                    break;
                case "AOESIZE":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(AoESize);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveAoESize);
                    break;
                // Dash status keys use their own flags, separate from the plain status passives
                // such as hasStunPassive.
                case "DASHSTUN":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(DashStun);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveDashStun);
                    break;
                case "DASHSLOW":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(DashSlow);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveDashSlow);
                    break;
                case "DASHBURN":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(DashBurn);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveDashBurn);
                    break;
                case "DASHSHOCK":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(DashShock);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveDashShock);
                    break;
                // Blast status keys likewise have their own flags, so BLASTSTUN and STUN can be
                // held at the same time.
                case "BLASTSTUN":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(BlastStun);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveBlastStun);
                    break;
                case "BLASTSLOW":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(BlastSlow);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveBlastSlow);
                    break;
                case "BLASTBURN":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(BlastBurn);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveBlastBurn);
                    break;
                case "BLASTSHOCK":
                    mod.passiveEffect += new PassiveBonus.PassiveEffect(BlastShock);
                    mod.removePassiveEffect += new PassiveBonus.RemovePassiveEffect(RemoveBlastShock);
                    break;
            }
        }



        /// <summary>
        /// Multiplies the current local scale of both the right and left sword parents by 1.25
        /// instead of setting a fixed size, so repeated applies compound. Starting from (1,1,1),
        /// one apply gives 1.25 and a second gives 1.5625. It sets no manager flag, unlike the
        /// trinket BigSword, which also writes hasBigSword.
        /// </summary>
        public static void BigSword(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerController(playerNum).playerSwordParent.transform.localScale *= 1.25f;
            PlayersManagementSystem.instance.GetPlayerController(playerNum).playerSwordParentLeft.transform.localScale *= 1.25f;
        }
        /// <summary>
        /// Divides by the same 1.25, so one remove undoes one apply: 1.5625 goes back to 1.25, then
        /// to 1.0. A remove with no earlier apply shrinks the sword below its start, for example
        /// from 1.0 to 0.8.
        /// </summary>
        public static void RemoveBigSword(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerController(playerNum).playerSwordParent.transform.localScale /= 1.25f;
            PlayersManagementSystem.instance.GetPlayerController(playerNum).playerSwordParentLeft.transform.localScale /= 1.25f;
        }

        /// <summary>
        /// Only raises hasShieldPassive; unlike RemoveShield, it leaves shieldModel as it is.
        /// </summary>
        public static void Shield(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShieldPassive = true;
        }

        /// <summary>
        /// Writes the same hasShieldPassive bool as the trinket bubble shield. Removing either one
        /// therefore clears the flag and hides the model, even while the other is still held.
        /// </summary>
        public static void RemoveShield(int playerNum)
        {            
            // Hides the shield model before clearing the flag, so a shield that was showing does
            // not stay visible once the passive is gone.
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).shieldModel.SetActive(false);
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShieldPassive = false;
        }

        /// <summary>
        /// Only sets the bool and does no counting, so granting SLOW from two bonuses leaves the
        /// same single true value.
        /// </summary>
        public static void Slow(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasSlowPassive = true;
        }

        /// <summary>
        /// Because the flag is a plain bool, removing one of two bonuses that grant SLOW clears it
        /// for the player while the other bonus is still held.
        /// </summary>
        public static void RemoveSlow(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasSlowPassive = false;
        }

        /// <summary>
        /// Follows the same flag-only pattern: nothing besides hasStunPassive on the manager for
        /// playerNum is touched.
        /// </summary>
        public static void Stun(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasStunPassive = true;
        }

        public static void RemoveStun(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasStunPassive = false;
        }

        /// <summary>
        /// Burn, Shock and Weakness each have a separate flag, so applying one leaves the others
        /// unchanged.
        /// </summary>
        public static void Burn(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBurnPassive = true;
        }

        public static void RemoveBurn(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBurnPassive = false;
        }

        public static void Shock(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShockPassive = true;
        }

        public static void RemoveShock(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShockPassive = false;
        }

        /// <summary>
        /// The GetPlayerManager lookup runs inside each call, so the flag goes to whichever manager
        /// is registered for playerNum at that moment.
        /// </summary>
        public static void Weakness(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasWeaknessPassive = true;
        }

        public static void RemoveWeakness(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasWeaknessPassive = false;
        }

        /// <summary>
        /// hasExplodingPassive is set on apply and cleared on remove, with no other state changed.
        /// </summary>
        public static void Exploding(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasExplodingPassive = true;
        }

        public static void RemoveExploding(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasExplodingPassive = false;
        }

        /// <summary>
        /// Infect, like the other status passives, has no value to restore, so remove simply writes
        /// false back.
        /// </summary>
        public static void Infect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasInfectPassive = true;
        }

        public static void RemoveInfect(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasInfectPassive = false;
        }




        /// <summary>
        /// Writes hasDeathPause, the same field the TRINKET_DEATHPAUSE trinket writes. The passive
        /// and the trinket share one bool, so removing either one turns the effect off.
        /// </summary>
        public static void DeathPause(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDeathPause = true;
        }

        public static void RemoveDeathPause(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDeathPause = false;
        }


        /// <summary>
        /// Raises only hasThorns. The element and super thorns variants do not raise this flag too.
        /// </summary>
        public static void Thorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasThorns = true;
        }

        public static void RemoveThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasThorns = false;
        }

        /// <summary>
        /// A player holding only BURNTHORNS has hasBurnThorns true but hasThorns false, because
        /// each variant is a separate bool.
        /// </summary>
        public static void BurnThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBurnThorns = true;
        }

        public static void RemoveBurnThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBurnThorns = false;
        }

        /// <summary>
        /// Toggles hasStunThorns alone, with the same independent apply and remove as the other
        /// thorns variants.
        /// </summary>
        public static void StunThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasStunThorns = true;
        }

        public static void RemoveStunThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasStunThorns = false;
        }

        /// <summary>
        /// Toggles hasSlowThorns alone, with no link to the SLOW passive's hasSlowPassive.
        /// </summary>
        public static void SlowThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasSlowThorns = true;
        }

        public static void RemoveSlowThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasSlowThorns = false;
        }

        /// <summary>
        /// Toggles hasShockThorns alone, separate from hasShockPassive and hasDashShock.
        /// </summary>
        public static void ShockThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShockThorns = true;
        }

        public static void RemoveShockThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShockThorns = false;
        }

        /// <summary>
        /// hasSuperThorns is also written by the TRINKET_SUPERTHORNS trinket, so the passive and
        /// the trinket share one switch.
        /// </summary>
        public static void SuperThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasSuperThorns = true;
        }

        /// <summary>
        /// Clears the shared bool even if the trinket still grants super thorns.
        /// </summary>
        public static void RemoveSuperThorns(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasSuperThorns = false;
        }


        /// <summary>
        /// Dash passives are flags only; their effects depend on whatever checks these bools during
        /// a dash.
        /// </summary>
        public static void DashDamage(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashDamage = true;
        }
        public static void RemoveDashDamage(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashDamage = false;
        }

        /// <summary>
        /// Toggles hasDashShield; it does not touch shieldModel or hasShieldPassive.
        /// </summary>
        public static void DashShield(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashShield = true;
        }
        public static void RemoveDashShield(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashShield = false;
        }

        /// <summary>
        /// Unlike the trinket DashFire, this only raises the flag and leaves DashCounter unchanged.
        /// </summary>
        public static void DashFire(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashFire = true;
        }
        /// <summary>
        /// Clears hasDashFire, which the trinket also uses, so this turns dash fire off for a
        /// player who still holds that trinket.
        /// </summary>
        public static void RemoveDashFire(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashFire = false;
        }



        /// <summary>
        /// Stores ChargeShotSize = 1.5 first, because each of the four size writes reads it back
        /// from the manager. Both min and max of the main and sub beam particles become 3 × 1.5 =
        /// 4.5. Min equals max, so the particles have one fixed size.
        /// </summary>
        public static void BlastSize(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize = 1.5f;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastSize = true;

            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Main.sizeMin = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Main.sizeMax = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
            
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Sub.sizeMin = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Sub.sizeMax = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
        }
        /// <summary>
        /// Resets to the base 0.5, so all four particle sizes go back to 3 × 0.5 = 1.5. It writes
        /// this absolute value instead of undoing only its own change, so if SuperBlastSize was
        /// applied after BlastSize, its 2.5 is dropped too.
        /// </summary>
        public static void RemoveBlastSize(int playerNum) {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize = 0.5f;
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastSize = false;

            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Main.sizeMin = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Main.sizeMax = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
            
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Sub.sizeMin = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Sub.sizeMax = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
        }

        /// <summary>
        /// ChargeShotSize = 2.5 gives particle sizes of 3 × 2.5 = 7.5. This leaves hasBlastSize
        /// alone. Sizes do not add up: whichever of BlastSize and SuperBlastSize runs last decides
        /// ChargeShotSize, so BlastSize after this gives 4.5.
        /// </summary>
        public static void SuperBlastSize(int playerNum) {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize = 2.5f;

            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Main.sizeMin = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Main.sizeMax = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
            
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Sub.sizeMin = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Sub.sizeMax = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
        }
        /// <summary>
        /// Makes the same reset to 0.5 and 1.5 as RemoveBlastSize but leaves hasBlastSize as it
        /// was. After BlastSize and then this, the flag is still true while the sizes are back to
        /// 1.5.
        /// </summary>
        public static void RemoveSuperBlastSize(int playerNum) {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize = 0.5f;
            
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Main.sizeMin = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Main.sizeMax = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
            
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Sub.sizeMin = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
            PlayersManagementSystem.instance.GetPlayerController(playerNum).beamShot._Sub.sizeMax = 3.0f * PlayersManagementSystem.instance.GetPlayerManager(playerNum).ChargeShotSize;
        }


        /// <summary>
        /// hasHPRegen is also written by the TRINKET_HPREGEN trinket, so the passive and the
        /// trinket control one shared bool.
        /// </summary>
        public static void HPRegen(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasHPRegen = true;
        }
        /// <summary>
        /// Clears the shared regen flag even when the trinket still grants it.
        /// </summary>
        public static void RemoveHPRegen(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasHPRegen = false;
        }

        /// <summary>
        /// hasShieldRegen is shared with the TRINKET_SHIELDREGEN trinket in the same way as
        /// HPRegen.
        /// </summary>
        public static void ShieldRegen(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShieldRegen = true;
        }
        public static void RemoveShieldRegen(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasShieldRegen = false;
        }

        /// <summary>
        /// AoE passives are flag-only. Nothing here changes an area's radius or damage directly.
        /// </summary>
        public static void AoEDamage(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEDamage = true;
        }
        public static void RemoveAoEDamage(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEDamage = false;
        }


        /// <summary>
        /// Toggles hasAoEStun, independently of hasBlastStun and hasDashStun.
        /// </summary>
        public static void AoEStun(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEStun = true;
        }
        public static void RemoveAoEStun(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEStun = false;
        }


        /// <summary>
        /// Toggles hasAoESlow, independently of the other slow flags.
        /// </summary>
        public static void AoESlow(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoESlow = true;
        }
        public static void RemoveAoESlow(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoESlow = false;
        }


        /// <summary>
        /// Toggles hasAoEBurn, independently of hasBurnPassive and hasBurnThorns.
        /// </summary>
        public static void AoEBurn(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEBurn = true;
        }
        public static void RemoveAoEBurn(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEBurn = false;
        }


        /// <summary>
        /// Toggles hasAoEShock, independently of the other shock flags.
        /// </summary>
        public static void AoEShock(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEShock = true;
        }
        public static void RemoveAoEShock(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoEShock = false;
        }


        /// <summary>
        /// Unlike BlastSize, this sets no size value and writes no particle sizes. It only raises
        /// hasAoESize.
        /// </summary>
        public static void AoESize(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoESize = true;
        }
        public static void RemoveAoESize(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasAoESize = false;
        }

        /// <summary>
        /// The four dash status passives each own one flag, so a dash can carry any combination of
        /// them.
        /// </summary>
        public static void DashStun(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashStun = true;
        }
        public static void RemoveDashStun(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashStun = false;
        }


        /// <summary>
        /// Toggles hasDashSlow only.
        /// </summary>
        public static void DashSlow(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashSlow = true;
        }
        public static void RemoveDashSlow(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashSlow = false;
        }


        /// <summary>
        /// Toggles hasDashBurn, which is separate from hasDashFire set by DASHFIRE.
        /// </summary>
        public static void DashBurn(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashBurn = true;
        }
        public static void RemoveDashBurn(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashBurn = false;
        }


        /// <summary>
        /// Toggles hasDashShock only.
        /// </summary>
        public static void DashShock(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashShock = true;
        }
        public static void RemoveDashShock(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasDashShock = false;
        }



        /// <summary>
        /// Blast status flags are separate from BlastSize, so BLASTSTUN leaves ChargeShotSize and
        /// the beam particle sizes untouched.
        /// </summary>
        public static void BlastStun(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastStun = true;
        }
        public static void RemoveBlastStun(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastStun = false;
        }


        /// <summary>
        /// Toggles hasBlastSlow only.
        /// </summary>
        public static void BlastSlow(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastSlow = true;
        }
        public static void RemoveBlastSlow(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastSlow = false;
        }


        /// <summary>
        /// Toggles hasBlastBurn only.
        /// </summary>
        public static void BlastBurn(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastBurn = true;
        }
        public static void RemoveBlastBurn(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastBurn = false;
        }


        /// <summary>
        /// Toggles hasBlastShock only; the remove below is the last handler subscribed by
        /// SetPassiveEffect.
        /// </summary>
        public static void BlastShock(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastShock = true;
        }
        public static void RemoveBlastShock(int playerNum)
        {
            PlayersManagementSystem.instance.GetPlayerManager(playerNum).hasBlastShock = false;
        }
    }
}
