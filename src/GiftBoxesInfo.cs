/*
 * Static lookups over the gift box data held in the DynamicVariables singleton: boxes, box
 * templates and reward templates are found by linear search on id, and boxes also by level for the
 * current adventure type. Every call re-reads that container, so there is no cached copy to
 * refresh. UpdateStates asks each box to update its state, GetAvailableBoxes filters on that
 * stored state, and AddTry raises the try count of the box for a level. TEMP builds a separate
 * sample container in code and returns it as JSON without storing it anywhere.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public static class GiftBoxesInfo {

	/// <summary>
	/// Reads the singleton's GiftBoxes on each call; the lookups below go through here and need its
	/// items, templates and rewardTemplates arrays to be non-null, since LINQ throws
	/// ArgumentNullException on a null source.
	/// </summary>
	public static GiftBoxesContainer GetInfo()
	{
		return SSingleton<DynamicVariables>.I.GiftBoxes;
	}

	public static GiftBoxInfo GetBoxInfo( string boxId )
	{
		// Linear scan in array order with string equality; duplicate ids resolve to the first
		// match, and an unknown id yields null, so callers must check before use.
		return GetInfo().items.FirstOrDefault( a=>a.id==boxId );
	}

	/// <summary>
	/// Resolves a box's templateId to its template by the same first-match scan, returning null
	/// when no template carries that id.
	/// </summary>
	public static GiftBoxTemplate GetTemplate( string templateId )
	{
		return GetInfo().templates.FirstOrDefault( a=>a.id==templateId );
	}

	/// <summary>
	/// Resolves a box's rewardTemplateId the same way, returning null for an id with no reward
	/// template.
	/// </summary>
	public static GiftBoxRewardTemplate GetRewardTemplate( string templateId )
	{
		return GetInfo().rewardTemplates.FirstOrDefault( a=>a.id==templateId );
	}

	public static GiftBoxInfo GetBoxForLevel( int level )
	{
		// All three conditions must hold: the box's adventure type equals the player's current
		// one, its spawn level equals level exactly, and it is visible. Boxes are checked in array
		// order, so if two visible boxes of one adventure type share a level the earlier one wins;
		// a hidden box is skipped, and the result is null unless some other box passes all three.
		GiftBoxInfo box=GetInfo().items.FirstOrDefault( a=>a.AdventureType==PlayerProfile.CurrentAdventureType && a.LevelToSpawn==level && a.IsVisible );
		return box;
	}

	/// <summary>
	/// Runs UpdateState on every box in array order and returns nothing; templates and reward
	/// templates are not touched.
	/// </summary>
	public static void UpdateStates()
	{
		foreach( var a in GetInfo().items )
		{
			a.UpdateState();
		}
	}

	public static List<GiftBoxInfo> GetAvailableBoxes()
	{
		// Filters on each box's state as currently stored, without calling UpdateState itself, so
		// the result reflects the last UpdateStates or whatever else set the states. A new list is
		// built on each call, empty when no box is Available.
		return GetInfo().items.Where( a=>a.state==GiftBoxInfo.State.Available ).ToList();
	}

	public static void AddTry( int level )
	{
		// Uses the same lookup as GetBoxForLevel, so the try is counted only for a visible box of
		// the current adventure type spawning at exactly this level; otherwise the call does
		// nothing.
		var box=GetBoxForLevel( level );
		if( box!=null ) box.CurTriesCount++;
	}

	/// <summary>
	/// Builds a sample container entirely in code and serialises it with JsonUtility; the result is
	/// not written to DynamicVariables, so a caller that wants this data in effect has to store or
	/// ship the returned JSON itself.
	/// </summary>
	public static string TEMP()
	{
		GiftBoxesContainer cont=new GiftBoxesContainer();

		// Arrays are allocated at exact sizes, 18 boxes here and 14 templates and 20 reward
		// templates below; adding an entry means raising the size too, or the new index throws
		// IndexOutOfRangeException.
		cont.items=new GiftBoxInfo[18];
		cont.items[0]=new GiftBoxInfo();
		// Each box links to a template by templateId and to a reward template by rewardTemplateId;
		// these strings must match ids defined below or GetTemplate and GetRewardTemplate return
		// null for the box. Every id used here does match.
		cont.items[0].id="b_1";
		// In all eighteen boxes minLevelToShow is at most levelToSpawn, and both rise from box to
		// box; boxes on a tr_ template have the two equal, boxes on a t_ template have
		// minLevelToShow lower.
		cont.items[0].minLevelToShow=3;
		cont.items[0].levelToSpawn=9;
		cont.items[0].templateId="t_1";
		cont.items[0].rewardTemplateId="p_2";
		cont.items[1]=new GiftBoxInfo();
		cont.items[1].id="b_2";
		cont.items[1].minLevelToShow=12;
		cont.items[1].levelToSpawn=19;
		// Templates and reward templates may be shared: t_1 serves both b_1 and b_2, and p_8
		// serves both b_2 and b_9.
		cont.items[1].templateId="t_1";
		cont.items[1].rewardTemplateId="p_8";
		cont.items[2]=new GiftBoxInfo();
		cont.items[2].id="b_3";
		cont.items[2].minLevelToShow=32;
		cont.items[2].levelToSpawn=32;
		// First box on a tr_ template, whose duration is 0 and triesCount non-zero, the reverse of
		// the t_ templates.
		cont.items[2].templateId="tr_1";
		cont.items[2].rewardTemplateId="p_12";
		cont.items[3]=new GiftBoxInfo();
		cont.items[3].id="b_4";
		cont.items[3].minLevelToShow=42;
		cont.items[3].levelToSpawn=47;
		cont.items[3].templateId="t_6";
		cont.items[3].rewardTemplateId="p_17";
		cont.items[4]=new GiftBoxInfo();
		cont.items[4].id="b_5";
		cont.items[4].minLevelToShow=62;
		cont.items[4].levelToSpawn=62;
		cont.items[4].templateId="tr_2";
		cont.items[4].rewardTemplateId="p_9";
		cont.items[5]=new GiftBoxInfo();
		cont.items[5].id="b_6";
		cont.items[5].minLevelToShow=77;
		cont.items[5].levelToSpawn=84;
		cont.items[5].templateId="t_8";
		cont.items[5].rewardTemplateId="p_14";
		cont.items[6]=new GiftBoxInfo();
		cont.items[6].id="b_7";
		cont.items[6].minLevelToShow=97;
		cont.items[6].levelToSpawn=97;
		cont.items[6].templateId="tr_1";
		cont.items[6].rewardTemplateId="p_7";
		cont.items[7]=new GiftBoxInfo();
		cont.items[7].id="b_8";
		cont.items[7].minLevelToShow=104;
		cont.items[7].levelToSpawn=113;
		cont.items[7].templateId="t_11";
		cont.items[7].rewardTemplateId="p_15";
		cont.items[8]=new GiftBoxInfo();
		cont.items[8].id="b_9";
		cont.items[8].minLevelToShow=133;
		cont.items[8].levelToSpawn=133;
		cont.items[8].templateId="tr_3";
		cont.items[8].rewardTemplateId="p_8";
		cont.items[9]=new GiftBoxInfo();
		cont.items[9].id="b_10";
		cont.items[9].minLevelToShow=156;
		cont.items[9].levelToSpawn=164;
		cont.items[9].templateId="t_10";
		cont.items[9].rewardTemplateId="p_20";
		cont.items[10]=new GiftBoxInfo();
		cont.items[10].id="b_11";
		cont.items[10].minLevelToShow=177;
		cont.items[10].levelToSpawn=179;
		cont.items[10].templateId="t_3";
		cont.items[10].rewardTemplateId="p_16";
		cont.items[11]=new GiftBoxInfo();
		cont.items[11].id="b_12";
		cont.items[11].minLevelToShow=211;
		cont.items[11].levelToSpawn=211;
		cont.items[11].templateId="tr_2";
		cont.items[11].rewardTemplateId="p_13";
		cont.items[12]=new GiftBoxInfo();
		cont.items[12].id="b_13";
		cont.items[12].minLevelToShow=231;
		cont.items[12].levelToSpawn=234;
		cont.items[12].templateId="t_9";
		cont.items[12].rewardTemplateId="p_17";
		cont.items[13]=new GiftBoxInfo();
		cont.items[13].id="b_14";
		cont.items[13].minLevelToShow=268;
		cont.items[13].levelToSpawn=272;
		cont.items[13].templateId="t_8";
		cont.items[13].rewardTemplateId="p_19";
		cont.items[14]=new GiftBoxInfo();
		cont.items[14].id="b_15";
		cont.items[14].minLevelToShow=311;
		cont.items[14].levelToSpawn=315;
		cont.items[14].templateId="t_10";
		cont.items[14].rewardTemplateId="p_18";
		cont.items[15]=new GiftBoxInfo();
		cont.items[15].id="b_16";
		cont.items[15].minLevelToShow=337;
		cont.items[15].levelToSpawn=337;
		cont.items[15].templateId="tr_3";
		cont.items[15].rewardTemplateId="p_14";
		cont.items[16]=new GiftBoxInfo();
		cont.items[16].id="b_17";
		cont.items[16].minLevelToShow=365;
		cont.items[16].levelToSpawn=370;
		cont.items[16].templateId="t_10";
		cont.items[16].rewardTemplateId="p_9";
		cont.items[17]=new GiftBoxInfo();
		cont.items[17].id="b_18";
		cont.items[17].minLevelToShow=381;
		cont.items[17].levelToSpawn=387;
		cont.items[17].templateId="t_10";
		cont.items[17].rewardTemplateId="p_13";
		cont.templates=new GiftBoxTemplate[14];
		// Two families: t_1 to t_11 have triesCount 0 and a duration that grows with the index,
		// from 3600 to 345600; tr_1 to tr_3 have duration 0 and triesCount 7, 8 and 9. All
		// fourteen share respawnTime 43200.
		cont.templates[0]=new GiftBoxTemplate();
		cont.templates[0].id="t_1";
		cont.templates[0].respawnTime=43200;
		cont.templates[0].duration=3600;
		cont.templates[0].triesCount=0;
		cont.templates[1]=new GiftBoxTemplate();
		cont.templates[1].id="t_2";
		cont.templates[1].respawnTime=43200;
		cont.templates[1].duration=7200;
		cont.templates[1].triesCount=0;
		cont.templates[2]=new GiftBoxTemplate();
		cont.templates[2].id="t_3";
		cont.templates[2].respawnTime=43200;
		cont.templates[2].duration=14400;
		cont.templates[2].triesCount=0;
		cont.templates[3]=new GiftBoxTemplate();
		cont.templates[3].id="t_4";
		cont.templates[3].respawnTime=43200;
		cont.templates[3].duration=18000;
		cont.templates[3].triesCount=0;
		cont.templates[4]=new GiftBoxTemplate();
		cont.templates[4].id="t_5";
		cont.templates[4].respawnTime=43200;
		cont.templates[4].duration=21600;
		cont.templates[4].triesCount=0;
		cont.templates[5]=new GiftBoxTemplate();
		cont.templates[5].id="t_6";
		cont.templates[5].respawnTime=43200;
		cont.templates[5].duration=36000;
		cont.templates[5].triesCount=0;
		cont.templates[6]=new GiftBoxTemplate();
		cont.templates[6].id="t_7";
		cont.templates[6].respawnTime=43200;
		cont.templates[6].duration=43200;
		cont.templates[6].triesCount=0;
		cont.templates[7]=new GiftBoxTemplate();
		cont.templates[7].id="t_8";
		cont.templates[7].respawnTime=43200;
		cont.templates[7].duration=86400;
		cont.templates[7].triesCount=0;
		cont.templates[8]=new GiftBoxTemplate();
		cont.templates[8].id="t_9";
		cont.templates[8].respawnTime=43200;
		cont.templates[8].duration=129600;
		cont.templates[8].triesCount=0;
		cont.templates[9]=new GiftBoxTemplate();
		cont.templates[9].id="t_10";
		cont.templates[9].respawnTime=43200;
		cont.templates[9].duration=172800;
		cont.templates[9].triesCount=0;
		cont.templates[10]=new GiftBoxTemplate();
		cont.templates[10].id="t_11";
		cont.templates[10].respawnTime=43200;
		cont.templates[10].duration=345600;
		cont.templates[10].triesCount=0;
		cont.templates[11]=new GiftBoxTemplate();
		// The prefix is only part of the id string; lookups compare the whole string, so tr_1 and
		// t_1 are unrelated entries.
		cont.templates[11].id="tr_1";
		cont.templates[11].respawnTime=43200;
		cont.templates[11].duration=0;
		cont.templates[11].triesCount=7;
		cont.templates[12]=new GiftBoxTemplate();
		cont.templates[12].id="tr_2";
		cont.templates[12].respawnTime=43200;
		cont.templates[12].duration=0;
		cont.templates[12].triesCount=8;
		cont.templates[13]=new GiftBoxTemplate();
		cont.templates[13].id="tr_3";
		cont.templates[13].respawnTime=43200;
		cont.templates[13].duration=0;
		cont.templates[13].triesCount=9;
		cont.rewardTemplates=new GiftBoxRewardTemplate[20];
		// Each reward template sets all seven amount fields, zeros included, so every entry reads
		// complete without relying on field defaults.
		cont.rewardTemplates[0]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[0].id="p_1";
		cont.rewardTemplates[0].goldAmount=0;
		cont.rewardTemplates[0].lollipopAmount=1;
		cont.rewardTemplates[0].lollipopXAmount=0;
		cont.rewardTemplates[0].universalBombAmount=0;
		cont.rewardTemplates[0].colorBombAmount=0;
		// unlimitedLivesSeconds is 600 for p_1 to p_4, 1200 for p_5 and p_10, 10 for p_6, and 0
		// for every other entry.
		cont.rewardTemplates[0].unlimitedLivesSeconds=600;
		cont.rewardTemplates[0].butterfliesAmount=0;
		cont.rewardTemplates[1]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[1].id="p_2";
		cont.rewardTemplates[1].goldAmount=0;
		cont.rewardTemplates[1].lollipopAmount=0;
		cont.rewardTemplates[1].lollipopXAmount=1;
		cont.rewardTemplates[1].universalBombAmount=0;
		cont.rewardTemplates[1].colorBombAmount=0;
		cont.rewardTemplates[1].unlimitedLivesSeconds=600;
		cont.rewardTemplates[1].butterfliesAmount=0;
		cont.rewardTemplates[2]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[2].id="p_3";
		cont.rewardTemplates[2].goldAmount=0;
		cont.rewardTemplates[2].lollipopAmount=0;
		cont.rewardTemplates[2].lollipopXAmount=0;
		cont.rewardTemplates[2].universalBombAmount=1;
		cont.rewardTemplates[2].colorBombAmount=0;
		cont.rewardTemplates[2].unlimitedLivesSeconds=600;
		cont.rewardTemplates[2].butterfliesAmount=0;
		cont.rewardTemplates[3]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[3].id="p_4";
		cont.rewardTemplates[3].goldAmount=0;
		cont.rewardTemplates[3].lollipopAmount=0;
		cont.rewardTemplates[3].lollipopXAmount=0;
		cont.rewardTemplates[3].universalBombAmount=0;
		cont.rewardTemplates[3].colorBombAmount=1;
		cont.rewardTemplates[3].unlimitedLivesSeconds=600;
		cont.rewardTemplates[3].butterfliesAmount=0;
		cont.rewardTemplates[4]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[4].id="p_5";
		cont.rewardTemplates[4].goldAmount=0;
		cont.rewardTemplates[4].lollipopAmount=0;
		cont.rewardTemplates[4].lollipopXAmount=0;
		cont.rewardTemplates[4].universalBombAmount=0;
		cont.rewardTemplates[4].colorBombAmount=0;
		cont.rewardTemplates[4].unlimitedLivesSeconds=1200;
		cont.rewardTemplates[4].butterfliesAmount=0;
		cont.rewardTemplates[5]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[5].id="p_6";
		cont.rewardTemplates[5].goldAmount=0;
		cont.rewardTemplates[5].lollipopAmount=0;
		cont.rewardTemplates[5].lollipopXAmount=0;
		cont.rewardTemplates[5].universalBombAmount=0;
		cont.rewardTemplates[5].colorBombAmount=0;
		cont.rewardTemplates[5].unlimitedLivesSeconds=10;
		cont.rewardTemplates[5].butterfliesAmount=1;
		cont.rewardTemplates[6]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[6].id="p_7";
		cont.rewardTemplates[6].goldAmount=0;
		cont.rewardTemplates[6].lollipopAmount=1;
		cont.rewardTemplates[6].lollipopXAmount=1;
		cont.rewardTemplates[6].universalBombAmount=0;
		cont.rewardTemplates[6].colorBombAmount=0;
		cont.rewardTemplates[6].unlimitedLivesSeconds=0;
		cont.rewardTemplates[6].butterfliesAmount=0;
		cont.rewardTemplates[7]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[7].id="p_8";
		cont.rewardTemplates[7].goldAmount=0;
		cont.rewardTemplates[7].lollipopAmount=1;
		cont.rewardTemplates[7].lollipopXAmount=0;
		cont.rewardTemplates[7].universalBombAmount=1;
		cont.rewardTemplates[7].colorBombAmount=0;
		cont.rewardTemplates[7].unlimitedLivesSeconds=0;
		cont.rewardTemplates[7].butterfliesAmount=0;
		cont.rewardTemplates[8]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[8].id="p_9";
		cont.rewardTemplates[8].goldAmount=0;
		cont.rewardTemplates[8].lollipopAmount=1;
		cont.rewardTemplates[8].lollipopXAmount=0;
		cont.rewardTemplates[8].universalBombAmount=0;
		cont.rewardTemplates[8].colorBombAmount=1;
		cont.rewardTemplates[8].unlimitedLivesSeconds=0;
		cont.rewardTemplates[8].butterfliesAmount=0;
		cont.rewardTemplates[9]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[9].id="p_10";
		cont.rewardTemplates[9].goldAmount=0;
		cont.rewardTemplates[9].lollipopAmount=1;
		cont.rewardTemplates[9].lollipopXAmount=0;
		cont.rewardTemplates[9].universalBombAmount=0;
		cont.rewardTemplates[9].colorBombAmount=0;
		cont.rewardTemplates[9].unlimitedLivesSeconds=1200;
		cont.rewardTemplates[9].butterfliesAmount=0;
		cont.rewardTemplates[10]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[10].id="p_11";
		cont.rewardTemplates[10].goldAmount=0;
		cont.rewardTemplates[10].lollipopAmount=1;
		cont.rewardTemplates[10].lollipopXAmount=0;
		cont.rewardTemplates[10].universalBombAmount=0;
		cont.rewardTemplates[10].colorBombAmount=0;
		cont.rewardTemplates[10].unlimitedLivesSeconds=0;
		cont.rewardTemplates[10].butterfliesAmount=1;
		cont.rewardTemplates[11]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[11].id="p_12";
		// p_12 to p_14 grant gold only, 5, 7 and 9; p_18 to p_20 pair 5 gold with two lollipops
		// and one further item each.
		cont.rewardTemplates[11].goldAmount=5;
		cont.rewardTemplates[11].lollipopAmount=0;
		cont.rewardTemplates[11].lollipopXAmount=0;
		cont.rewardTemplates[11].universalBombAmount=0;
		cont.rewardTemplates[11].colorBombAmount=0;
		cont.rewardTemplates[11].unlimitedLivesSeconds=0;
		cont.rewardTemplates[11].butterfliesAmount=0;
		cont.rewardTemplates[12]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[12].id="p_13";
		cont.rewardTemplates[12].goldAmount=7;
		cont.rewardTemplates[12].lollipopAmount=0;
		cont.rewardTemplates[12].lollipopXAmount=0;
		cont.rewardTemplates[12].universalBombAmount=0;
		cont.rewardTemplates[12].colorBombAmount=0;
		cont.rewardTemplates[12].unlimitedLivesSeconds=0;
		cont.rewardTemplates[12].butterfliesAmount=0;
		cont.rewardTemplates[13]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[13].id="p_14";
		cont.rewardTemplates[13].goldAmount=9;
		cont.rewardTemplates[13].lollipopAmount=0;
		cont.rewardTemplates[13].lollipopXAmount=0;
		cont.rewardTemplates[13].universalBombAmount=0;
		cont.rewardTemplates[13].colorBombAmount=0;
		cont.rewardTemplates[13].unlimitedLivesSeconds=0;
		cont.rewardTemplates[13].butterfliesAmount=0;
		cont.rewardTemplates[14]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[14].id="p_15";
		cont.rewardTemplates[14].goldAmount=0;
		// p_15 to p_17 each give two lollipops and one lollipopX plus one further item: a
		// universal bomb, a color bomb or a butterfly.
		cont.rewardTemplates[14].lollipopAmount=2;
		cont.rewardTemplates[14].lollipopXAmount=1;
		cont.rewardTemplates[14].universalBombAmount=1;
		cont.rewardTemplates[14].colorBombAmount=0;
		cont.rewardTemplates[14].unlimitedLivesSeconds=0;
		cont.rewardTemplates[14].butterfliesAmount=0;
		cont.rewardTemplates[15]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[15].id="p_16";
		cont.rewardTemplates[15].goldAmount=0;
		cont.rewardTemplates[15].lollipopAmount=2;
		cont.rewardTemplates[15].lollipopXAmount=1;
		cont.rewardTemplates[15].universalBombAmount=0;
		cont.rewardTemplates[15].colorBombAmount=1;
		cont.rewardTemplates[15].unlimitedLivesSeconds=0;
		cont.rewardTemplates[15].butterfliesAmount=0;
		cont.rewardTemplates[16]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[16].id="p_17";
		cont.rewardTemplates[16].goldAmount=0;
		cont.rewardTemplates[16].lollipopAmount=2;
		cont.rewardTemplates[16].lollipopXAmount=1;
		cont.rewardTemplates[16].universalBombAmount=0;
		cont.rewardTemplates[16].colorBombAmount=0;
		cont.rewardTemplates[16].unlimitedLivesSeconds=0;
		cont.rewardTemplates[16].butterfliesAmount=1;
		cont.rewardTemplates[17]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[17].id="p_18";
		cont.rewardTemplates[17].goldAmount=5;
		cont.rewardTemplates[17].lollipopAmount=2;
		cont.rewardTemplates[17].lollipopXAmount=0;
		cont.rewardTemplates[17].universalBombAmount=1;
		cont.rewardTemplates[17].colorBombAmount=0;
		cont.rewardTemplates[17].unlimitedLivesSeconds=0;
		cont.rewardTemplates[17].butterfliesAmount=0;
		cont.rewardTemplates[18]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[18].id="p_19";
		cont.rewardTemplates[18].goldAmount=5;
		cont.rewardTemplates[18].lollipopAmount=2;
		cont.rewardTemplates[18].lollipopXAmount=0;
		cont.rewardTemplates[18].universalBombAmount=0;
		cont.rewardTemplates[18].colorBombAmount=1;
		cont.rewardTemplates[18].unlimitedLivesSeconds=0;
		cont.rewardTemplates[18].butterfliesAmount=0;
		cont.rewardTemplates[19]=new GiftBoxRewardTemplate();
		cont.rewardTemplates[19].id="p_20";
		cont.rewardTemplates[19].goldAmount=5;
		cont.rewardTemplates[19].lollipopAmount=2;
		cont.rewardTemplates[19].lollipopXAmount=0;
		cont.rewardTemplates[19].universalBombAmount=0;
		cont.rewardTemplates[19].colorBombAmount=0;
		cont.rewardTemplates[19].unlimitedLivesSeconds=0;
		cont.rewardTemplates[19].butterfliesAmount=1;

        // This log turns every double quote into a single quote; the returned string keeps the
        // double quotes JsonUtility writes.
        Debug.Log(JsonUtility.ToJson(cont).Replace("\"", "'"));
		// Pretty-printed copy for reading in the console; only the compact form is returned.
		Debug.Log(JsonUtility.ToJson(cont,true));
		return JsonUtility.ToJson(cont);
	}
}
