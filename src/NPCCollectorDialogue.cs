/*
 * Supplies an NPC's dialogue about the player's collection progress. PhaseSaveStatus reports a
 * one-time phase conversation through a PlayerPrefs key. CollectionConvo counts unlocked items in
 * the master list chosen by collectorType, picks one of four collectionConversation lines by the
 * unlocked fraction, and runs that line through ParseText to fill in the counts. The counts live
 * in fields so that ParseText can read what CollectionConvo last computed.
 */
using System.Collections.Generic;
using PlayerItems;
using UnityEngine;

public class NPCCollectorDialogue : MonoBehaviour
{
    public enum Collector { Weapon, Armor, Dye, Enchant };

    [Header("Phase Dialogue")]
    public string phaseSaveKey;
    public DialogueManager.ConversationLineData[] phaseConversation;

    [Header("Collection Dialogue")]
    public Collector collectorType;
    [Tooltip("E0: <33%; E1: 33-66%; E2: 66-99%; E3: 100%; \n[CT] - Collection Total; [CU] - Collection Unlocked; [CR] - Collection Remaining")]
    public DialogueManager.ConversationLineData[] collectionConversation;

    /// <summary>
    /// Written by CollectionConvo and read by ParseText, so these fields only hold current values
    /// right after a CollectionConvo call.
    /// </summary>
    private int collectionTotal;
    private int collectionUnlocked;
    private int collectionRemaining;
    private int amountOfKickstarterArmorUnlocked;
    private float collectionPercent;
    public bool IsVernon;

    /// <summary>
    /// Returns true only the first time it is called for a given phaseSaveKey. It writes the key at
    /// once, so later calls, in this or any later session, return false.
    /// </summary>
    public bool PhaseSaveStatus()
    {
        if (PlayerPrefs.HasKey(phaseSaveKey))
            return false;

        PlayerPrefs.SetInt(phaseSaveKey, 1);
        PlayerPrefs.Save();

        return true;
    }

    public string CollectionConvo()
    {
        switch(collectorType)
        {
            case Collector.Weapon:
                collectionTotal = 0;
                collectionUnlocked = 0;
                
                // Only entries with AllowInBuild count toward the total; each of those that
                // IsUnlocked also counts toward unlocked.
                for(int i = 0; i < PlayerItemManager.GameData.MASTER_WEAPONS_LIST.Count; i++)
                {
                    if (PlayerItemManager.GameData.MASTER_WEAPONS_LIST[i].AllowInBuild)
                    {
                        collectionTotal++;
                        if (PlayerItemManager.GameData.MASTER_WEAPONS_LIST[i].IsUnlocked)
                            collectionUnlocked++;
                    }
                    
                }

                collectionRemaining = collectionTotal - collectionUnlocked;
                collectionPercent = ((float)collectionUnlocked / (float)collectionTotal);
                break;
            case Collector.Armor:
                collectionTotal = 0;
                collectionUnlocked = 0;

                for (int i = 0; i < PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST.Count; i++)
                {
                    if (PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST[i].AllowInBuild)
                    {
                        collectionTotal++;
                        if (PlayerItemManager.GameData.MASTER_ARMORPIECES_LIST[i].IsUnlocked)
                            collectionUnlocked++;
                    }

                }

                // Both counts drop by 4 before the ratio is taken, so 24 unlocked of 44 becomes 20
                // of 40, giving 0.5.
                collectionTotal = collectionTotal - 4;
                collectionUnlocked = collectionUnlocked - 4;

                collectionRemaining = collectionTotal - collectionUnlocked;
                collectionPercent = ((float)collectionUnlocked / (float)collectionTotal);
                break;
            case Collector.Dye:
                collectionTotal = 0;
                collectionUnlocked = 0;

                for (int i = 0; i < PlayerItemManager.GameData.MASTER_ARMORDYE_LIST.Count; i++)
                {
                    if (PlayerItemManager.GameData.MASTER_ARMORDYE_LIST[i].AllowInBuild)
                    {
                        collectionTotal++;
                        if (PlayerItemManager.GameData.MASTER_ARMORDYE_LIST[i].IsUnlocked)
                            collectionUnlocked++;
                    }

                }

                collectionRemaining = collectionTotal - collectionUnlocked;
                collectionPercent = ((float)collectionUnlocked / (float)collectionTotal);
                break;
            case Collector.Enchant:
                collectionTotal = 0;
                collectionUnlocked = 0;

                for (int i = 0; i < PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST.Count; i++)
                {
                    if (PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST[i].AllowInBuild)
                    {
                        collectionTotal++;
                        if (PlayerItemManager.GameData.MASTER_PASSIVE_BONUSES_LIST[i].IsUnlocked)
                            collectionUnlocked++;
                    }
                }

                collectionRemaining = collectionTotal - collectionUnlocked;
                collectionPercent = ((float)collectionUnlocked / (float)collectionTotal);
                break;
        }

        // Picks one of four lines by the fraction unlocked, so collectionConversation must hold at
        // least four entries. With IsVernon the cut-offs are 0.466 and 0.755, otherwise 0.333 and
        // 0.667, and only exactly 1 reaches index 3. For 30 of 40 (0.75), IsVernon picks index 1
        // and the other path picks index 2.
        string NextLine;
        if (IsVernon)
        {
            if (collectionPercent <= 0.466f)
            {
                NextLine = ParseText(collectionConversation[0].Dialogue);
            }
            else if (collectionPercent <= 0.755f)
            {
                NextLine = ParseText(collectionConversation[1].Dialogue);
            }
            else if (collectionPercent < 1f)
            {
                NextLine = ParseText(collectionConversation[2].Dialogue);
            }
            else
            {
                NextLine = ParseText(collectionConversation[3].Dialogue);
            }
        }
        else
        {
            // Here 10 of 30 gives 0.3333..., which is above 0.333 and so picks index 1.
            if (collectionPercent <= 0.333f)
            {
                NextLine = ParseText(collectionConversation[0].Dialogue);
            }
            else if (collectionPercent <= 0.667f)
            {
                NextLine = ParseText(collectionConversation[1].Dialogue);
            }
            else if (collectionPercent < 1f)
            {
                NextLine = ParseText(collectionConversation[2].Dialogue);
            }
            else
            {
                NextLine = ParseText(collectionConversation[3].Dialogue);
            }
        }
        
        return NextLine;
    }

    /// <summary>
    /// Replaces each bracketed code such as [CT], [CU] or [CR] with the matching count; any other
    /// bracketed text is removed and reinserted unchanged. With 12 unlocked of 40, "Found [CU] of
    /// [CT]" becomes "Found 12 of 40".
    /// </summary>
    string ParseText(string line)
    {
        for (int i = 0; i < line.Length; i++)
        {
            if (line[i] == '[')
            {
                int startIndex = i;
                // Scans forward for the closing bracket; if none follows, the inner loop runs to
                // the end of the string and the text is left as is.
                while (i < line.Length - 1)
                {
                    ++i;
                    if (line[i] == ']')
                    {
                        string code = string.Empty;
                        for (int j = startIndex; j <= i; j++)
                            code += line[j];

                        // The removed span covers both brackets, from startIndex through i
                        // inclusive.
                        line = line.Remove(startIndex, i + 1 - startIndex);

                        switch (code)
                        {
                            case "[CT]": code = collectionTotal.ToString(); break;
                            case "[CU]": code = collectionUnlocked.ToString(); break;
                            case "[CR]": code = collectionRemaining.ToString(); break;
                        }

                        line = line.Insert(startIndex, code);
                        // Resumes scanning after the inserted text so that a substituted value
                        // isn't scanned again.
                        i = startIndex + code.Length;
                        break;
                    }
                }
            }
        }

        return line;
    }
}
