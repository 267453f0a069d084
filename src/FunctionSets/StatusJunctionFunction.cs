/*
 * Builds display records (StatusData) for party characters and companion units from the user's
 * save data, and changes which companions and equipment sit in a character's division. The list
 * getters walk party slots or the companion list and pass each entry to SetStatusDataUnit, which
 * takes one of two paths depending on whether a DivisionData is supplied. The skill helpers fill
 * the passive and active skill lists and turn skill descriptions into display text. The sort and
 * filter methods take lists already built and select on name, rank, index, bookmark, divine[0] or
 * tag. The static SkillTagEx table is filled by the first constructor call, and building a
 * companion entry reads it, so an instance must exist first.
 */
using CoreSystem;
using DataSet;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FunctionSets
{
	public class StatusJunctionFunction : StatusJunction
	{
		/// <summary>
		/// Maps a passive skill id to tag text, shared by every instance and loaded once from CSV;
		/// companion entries append the mapped text to their tag, which GetUnitStatusListTabFilter
		/// searches.
		/// </summary>
		private static Dictionary<string, string> SkillTagEx;
		/// <summary>
		/// Created on first use by whichever method needs it and then reused, so every call on this
		/// instance shares one ItemsJunctionFunction.
		/// </summary>
		private ItemsJunctionFunction	ijf;

		//=====================================================
		// 必須
		//=====================================================

		/// <summary>
		/// StatusJunctionFunction
		/// </summary>
		public StatusJunctionFunction () : base()
		{
			// The null check limits loading to the first construction; a repeated key in the CSV
			// would make Add throw at that point.
			if( SkillTagEx == null )
			{
				SkillTagEx = new Dictionary<string, string>() ;
				BinaryLoad.LoadCsv( "skill_tagex", d => { SkillTagEx.Add( d[0], d[1] ) ; } ) ;
			}
		}

		//=====================================================

		/// <summary>
		/// キャラクター情報リストの取得
		/// </summary>
		public override StatusDataList GetCharaStatusList ()
		{
			StatusDataList  ret = new StatusDataList() ;
				ijf = ijf ?? new ItemsJunctionFunction() ;
			PartyData     pd = _user.partys.player ;
			// Adds one entry per party slot, with null for an empty slot, so a list position
			// always equals the slot number in pd.division.
			for( int i=0;  i<DataSetDef.PARTYDATA_DIVISION;  i++ )
			{
				StatusData    status = null ;
				if( pd.division[i] != null && pd.division[i].index != DataSetDef.NONINDEX )
				{
					status = GetCharaStatus( pd.division[i] ) ;
				}
				ret.Add( status ) ;
			}
			return( ret ) ;
		}

		/// <summary>
		/// キャラクター情報リストの取得
		/// </summary>
		public override StatusDataList GetCharaStatusListFront ()
		{
			StatusDataList  ret = new StatusDataList() ;
				ijf = ijf ?? new ItemsJunctionFunction() ;
			PartyData     pd = _user.partys.player ;
			// Same as GetCharaStatusList but stops at PARTYDATA_BATTLEMEMBER, so only the front
			// slots are covered, again with nulls for empty ones.
			for( int i=0;  i<DataSetDef.PARTYDATA_BATTLEMEMBER;  i++ )
			{
				StatusData    status = null ;
				if( pd.division[i] != null && pd.division[i].index != DataSetDef.NONINDEX )
				{
					status = GetCharaStatus( pd.division[i] ) ;
				}
				ret.Add( status ) ;
			}
			return( ret ) ;
		}

		/// <summary>
		/// 人情リストの取得
		/// </summary>
		public override StatusDataList GetUnitStatusList ()
		{
			StatusDataList  ret = new StatusDataList() ;
				ijf = ijf ?? new ItemsJunctionFunction() ;
			List<UnitData>  companions = _user.unitData.soushin ;
			for( int i=0;  i<companions.Count;  i++ )
			{
				if( companions[i] != null && companions[i].index != DataSetDef.NONINDEX )
				{
					// A companion is listed only if its matching item exists and is marked open;
					// the others are left out, so positions here do not line up with soushin.
					ItemData  item = _user.itemData.GetItemUDS( companions[i].id ) ;
					if( item != null && item.open == true )
					{
						StatusData  status = SetStatusDataUnit( null, companions[i] ) ;
						ret.Add( status ) ;
					}
				}
			}
			return( ret ) ;
		}

		public StatusDataList GetUnitStatusListChara( string id )
		{
			StatusDataList  ret = new StatusDataList() ;
				ijf = ijf ?? new ItemsJunctionFunction() ;
			List<UnitData>  companions = _user.unitData.soushin ;
			for( int i=0;  i<companions.Count;  i++ )
			{
				// Unlike GetUnitStatusList, the item's open state is not checked, so every valid
				// companion is listed.
				if( companions[i] != null && companions[i].index != DataSetDef.NONINDEX )
				{
					StatusData  status = SetStatusDataUnit( null, companions[i] ) ;
					ret.Add( status ) ;
				}
			}
			// listidx is written after the list is complete, so it records each entry's position
			// in this list rather than in soushin.
			for( int i=0;  i<ret.Count;  i++ )
			{
				ret[i].listidx = i ;
			}
			return( ret ) ;
		}

		//=====================================================
		// カスタム
		//=====================================================

		/// <summary>
		/// キャラクター情報の取得
		/// </summary>
		public StatusData GetCharaStatus( DivisionData d )
		{
			// Slot 0 of the division is the character's own unit and gets the full division-based
			// record; the companion slots are built with no division.
			StatusData    ret = SetStatusDataUnit( d, d.units[0] ) ;
				ret.unitlist = new List<StatusData>() ;
			for( int i=DataSetDef.MIN_DIVISIONDATACONTROL_SOUSHIN;  i<DataSetDef.DIVISIONDATASET_UNITS;  i++ )
			{
				// Empty companion slots add null rather than being skipped, so unitlist position k
				// matches unit slot MIN_DIVISIONDATACONTROL_SOUSHIN + k.
				ret.unitlist.Add( d.units[i] == null ? null : SetStatusDataUnit( null, d.units[i] ) )  ;
			}
			return( ret ) ;
		}

		public StatusData SetStatusDataUnit( DivisionData d, UnitData ud )
		{
			StatusData  ret = new StatusData() ;
			// With a division, the record shows live party values; without one, it shows the
			// unit's own base values, growth and collection data.
			if( d != null )
			{
				ret.index  = d.index ;
				ret.id     = ud.unitDatas.id ;
				ret.name   = d.unique ;
				ret.image  =               string.Format( "faces@chstatus_{0}", ud.unitDatas.image ) ;
				string	iconw = "E00" ;
				// Picks a face-icon suffix from current HP: zero HP gets its own suffix, then
				// ratio bands under 0.25, 0.50 and 1.00; full HP keeps the default. Example: 30 of
				// 100 HP gives a ratio of 0.3, which lands in the under-0.50 band.
				if     ( d.hp.now == 0      ){	 iconw = "E04" ;	}
				else
				{
					// The float cast keeps integer division from truncating the ratio to 0; the
					// earlier zero check means hp.now is positive here.
					float  rat = d.hp.now / (float)d.hp.max ;
					if     ( rat < 0.25f    ){;  iconw = "E03" ;	}
					else if( rat < 0.50f    ){;  iconw = "E02" ;	}
					else if( rat < 1.00f    ){;  iconw = "E01" ;	}
				}
				ret.subimage = string.Format( "faces@bf_{0}:{1}", ud.unitDatas.image, iconw ) ;
				ret.level.now = ud.LEVEL ;
				ret.exp.now   = ud.levelData.exp ;
				int		basicexp = FunctionDataSet.Instance.calcStatusF.GetExp( ud.levelData.level     ) ;
				int		justexp  = FunctionDataSet.Instance.calcStatusF.GetExp( ud.levelData.level + 1 ) ;
				// next is the experience gained within the current level and max is the size of
				// that level. Example: GetExp(5)=400, GetExp(6)=700 and exp 550 give next 150 and
				// max 300.
				ret.exp.next = ud.levelData.exp - basicexp ;
				ret.exp.max  = justexp - basicexp ;
				ret.exp.par  = ud.EXPLEVE ;
				ret.hp.now   = d.hp.now ;
				ret.hp.max   = d.hp.max ;
				// add is the division value minus the unit's base stat. Example: hp.now 120 over a
				// base of 100 gives add 20; the same rule applies to the other stats.
				ret.hp.add   = d.hp.now - ud.statusList[0].hp ;
				ret.mp.now   = d.mp.now ;
				ret.mp.max   = d.mp.max ;
				ret.mp.add   = d.mp.now - ud.statusList[0].mp ;
				ret.pow.now  = d.status.pow ;
				ret.pow.add  = d.status.pow - ud.statusList[0].pow ;
				ret.def.now  = d.status.def ;
				ret.def.add  = d.status.def - ud.statusList[0].def ;
				ret.tec.now  = d.status.tec ;
				ret.tec.add  = d.status.tec - ud.statusList[0].tec ;
				ret.mnd.now  = d.status.mnd ;
				ret.mnd.add  = d.status.mnd - ud.statusList[0].mnd ;
			// Collects passive skills from every occupied unit slot, including slot 0, companions
			// and anything else in the division, so the list merges them all.
			for( int j=0;  j<DataSetDef.DIVISIONDATASET_UNITS;  j++ )
			{
				if( d.CheckUnits( j ) == false )  {  continue ;  }
				ret.skilllist.AddRange( SetStatusSkillData( d.units[j] ) ) ;
			}
				ijf = ijf ?? new ItemsJunctionFunction() ;
				// The equipment display comes from the division's equipment slot via
				// ItemsJunctionFunction.GetData.
				ret.equip = ijf.GetData(  FunctionDataSet.Instance.divisionDataF.GetEquip( d, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP ), 0, null ) ;
				ret.rank  = ud.levelData.rank ;
				ret.proficiency = ud.proficiency ;
				// Exactly seven attribute values are copied, so d.attribute must hold at least
				// seven entries.
				ret.attribute = new int[ 7 ] ;
				ret.attribute[0] = d.attribute[0] ;
				ret.attribute[1] = d.attribute[1] ;
				ret.attribute[2] = d.attribute[2] ;
				ret.attribute[3] = d.attribute[3] ;
				ret.attribute[4] = d.attribute[4] ;
				ret.attribute[5] = d.attribute[5] ;
				ret.attribute[6] = d.attribute[6] ;

				ret.comment      = ud.unitDatas.comment ;
				// Voice lines are filled only when script data exists for this unit index; each
				// voice array must then hold at least two strings.
				UnitScriptDataSet	slsd = LDUnitScriptDataSet.Instance.Find( a => a.index == ud.index ) ;
				if( slsd != null )
				{
					ret.voices.inDungeon[0] = slsd.inDungeon[0].Trim() ;
					ret.voices.inDungeon[1] = slsd.inDungeon[1].Trim() ;
					ret.voices.events[0]    = slsd.events[0].Trim() ;
					ret.voices.events[1]    = slsd.events[1].Trim() ;
					ret.voices.treasure[0]  = slsd.treasure[0].Trim() ;
					ret.voices.treasure[1]  = slsd.treasure[1].Trim() ;
					ret.voices.camp[0]      = slsd.camp[0].Trim() ;
					ret.voices.camp[1]      = slsd.camp[1].Trim() ;
					ret.voices.goal[0]      = slsd.goal[0].Trim() ;
					ret.voices.goal[1]      = slsd.goal[1].Trim() ;
				}
				// Active skills come from the unit's own division (ud.DIVISION), not from the d
				// parameter.
				ret.activeskilllist = SetStatusSkillDataActive( ud ) ;
			}
			else
			{
				ret.index   = ud.index ;
				ret.id      = ud.unitDatas.id ;
				ret.name    = ud.unique ;
				// divine[0] set here is the value used as an index into the jobs array by the
				// GetUnitStatusListJobFavorite filters.
				ret.divine.Add( ud.unitDatas.divine[0] ) ;
				ret.image   = string.Format( "smnb_{0}", ud.unitDatas.image ) ;
				ret.subimage= string.Format( "smnf_{0}", ud.unitDatas.image ) ;
				ret.level.now = ud.LEVEL ;
				ret.exp.now   = ud.levelData.exp ;
				int		basicexp = FunctionDataSet.Instance.calcStatusF.GetExp( ud.levelData.level     ) ;
				int		justexp  = FunctionDataSet.Instance.calcStatusF.GetExp( ud.levelData.level + 1 ) ;
				ret.exp.next  = ud.levelData.exp - basicexp ;
				ret.exp.max   = justexp - basicexp ;
				ret.exp.par   = ud.EXPLEVE ;
				// For companions, now is the base stat and add is the total growth up to the
				// current level, taken from CalcAddStatus.
				AbilityBase ab = CalcAddStatus( ud.unitDatas.basic, ud.unitDatas.statusGrowth, ud.levelData.level ) ;
				ret.hp.now  = ud.statusList[0].hp ;
				ret.hp.add  = ab.hp ;
				ret.mp.now  = ud.statusList[0].mp ;
				ret.mp.add  = ab.mp ;
				ret.pow.now = ud.statusList[0].pow ;
				ret.pow.add = ab.pow ;
				ret.def.now = ud.statusList[0].def ;
				ret.def.add = ab.def ;
				ret.tec.now = ud.statusList[0].tec ;
				ret.tec.add = ab.tec ;
				ret.mnd.now = ud.statusList[0].mnd ;
				ret.mnd.add = ab.mnd ;

				ret.skilllist.AddRange( SetStatusSkillData( ud ) ) ;
				
				// Appends the mapped tag text of each passive skill in skill order, so a unit with
				// two tagged skills carries both texts joined together.
				foreach( StatusSkillData s in ret.skilllist )
				{
					if( SkillTagEx.ContainsKey( s.id ) )
					{
						ret.tag  += SkillTagEx[ s.id ] ;
					}
				}
				ret.job   = ud.unitDatas.job ;
				ret.rank  = ud.levelData.rank ;
				ret.crest = new StatusValueData() ;
				// An item whose id matches the unit must exist, because its fields are read
				// without a null check.
				ItemData	item = _user.itemData.Find( a => a.datas.id == ud.unitDatas.id ) ;
				ret.crest.now  = item.COUNTDE ;
				ret.crest.max  = item.costDE ;
				ret.crest.next = item.number ;
				ret.attribute = new int[ 7 ] ;
				ret.attribute[0] = ud.unitDatas.attribute[0] ;
				ret.attribute[1] = ud.unitDatas.attribute[1] ;
				ret.attribute[2] = ud.unitDatas.attribute[2] ;
				ret.attribute[3] = ud.unitDatas.attribute[3] ;
				ret.attribute[4] = ud.unitDatas.attribute[4] ;
				ret.attribute[5] = ud.unitDatas.attribute[5] ;
				ret.attribute[6] = ud.unitDatas.attribute[6] ;
				ret.bookmark = ud.favorite ;
				// Only the text before the first ';' is kept; a comment with no ';' is kept whole.
				ret.comment      = ud.unitDatas.comment.Split(';')[0] ;
				ItemsJunctionFunction	ijf = new ItemsJunctionFunction() ;
				// Adds a face icon for each division returned by GetCharaSetItem for this unit's
				// id, identified by the division index.
				List<DivisionData>	setDivisions = ijf.GetCharaSetItem( ud.unitDatas.id ) ;
				for( int i=0;  i<setDivisions.Count;  i++ )
				{
					string		str = string.Format( "icon_ch_face32:icon_ch_face32_{0}", setDivisions[i].index ) ;
					ret.setcharas.Add( str ) ;
				}
			}
			return( ret ) ;
		}

		public AbilityBase CalcAddStatus( AbilityBase basic, AbilityBase growth, int level )
		{
			AbilityBase  ret = new AbilityBase() ;
			// Growth counts from level 1, so level 1 adds nothing. Example: growth.hp 5 at level
			// 10 gives hp 5 * 9 = 45.
			ret.hp  = growth.hp  * ( level - 1 ) ;
			ret.mp  = growth.mp  * ( level - 1 ) ;
			ret.pow = growth.pow * ( level - 1 ) ;
			ret.def = growth.def * ( level - 1 ) ;
			ret.tec = growth.tec * ( level - 1 ) ;
			ret.mnd = growth.mnd * ( level - 1 ) ;
			return( ret ) ;
		}

		public List<StatusSkillData> SetStatusSkillData( UnitData ud )
		{
			string					path = "commonresource@icon_passive:icon_passive_" ;
			List<StatusSkillData>	ret = new List<StatusSkillData>() ;
			for( int i=0;  i<DataSetDef.UNITDATASET_ABILITY;  i++ )
			{
				// The loop stops at the first empty ability id, so any abilities after a gap are
				// never listed.
				if( StringExtensions.IsEmpty( ud.unitDatas.ability[i].id ) == true )  {  break ;  }
				// A passive record must exist for every non-empty ability id, because pds is read
				// without a null check.
				PassiveDataSet		pds = LDPassiveDataSet.Instance.Find( a => ( a.id == ud.unitDatas.ability[i].id ) ) ;
				StatusSkillData		sss = new StatusSkillData() ;
					sss.id    = pds.id ;
					sss.index = -1 ;			// アイテム識別
					sss.name  = pds.name ;
					sss.comment = pds.name + "\n" + pds.comment ;
					sss.image = path + pds.active ;
					sss.value    = new int[ 4 ] ;
					// Only value[0] is filled, with the display value at the unit's current level;
					// the other three entries stay 0.
					sss.value[0] = ud.unitDatas.ability[i].GetDispVal( ud.LEVEL ) ;
				ret.Add( sss ) ;
			}
			return( ret ) ;
		}

		public List<StatusSkillData> SetStatusSkillDataActive( UnitData ud )
		{
			List<StatusSkillData>	ret = new List<StatusSkillData>() ;
			string					path = "commonresource@card_chipset:" ;
			List<int>				levels ;
			// Normal active skills come first and EX skills are appended after them; both give
			// indices into the saved active-skill table.
			List<int>				skillIndices = FunctionDataSet.Instance.divisionDataF.GetActiveSkillIndex  ( ud.DIVISION, out levels, false ) ;
			for( int i=0;  i<skillIndices.Count;  i++ )
			{
				ActiveSkillData		asd  = UserDataSet.Save.activeSkill.skills[ skillIndices[i] ] ;
				StatusSkillData		sss  = new StatusSkillData() ;
					sss.image   = path + "card_buff_" + asd.datas.card ;
					sss.header  = path + asd.datas.header ;
					sss.icon    = path + asd.datas.icon ;
					sss.comment = SkillInformation( asd ) ;
					ret.Add( sss ) ;
			}
			List<int>				exLevels ;
			List<int>				exSkillIndices = FunctionDataSet.Instance.divisionDataF.GetActiveSkillIndexEX( ud.DIVISION, out exLevels ) ;
			for( int i=0;  i<exSkillIndices.Count;  i++ )
			{
				ActiveSkillData		asd  = UserDataSet.Save.activeSkill.skills[ exSkillIndices[i] ] ;
				StatusSkillData		sss  = new StatusSkillData() ;
					sss.image   = path + "card_buff_" + asd.datas.card ;
					sss.header  = path + asd.datas.header ;
					sss.icon    = path + asd.datas.icon ;
					sss.comment = SkillInformation( asd ) ;
					ret.Add( sss ) ;
			}
			return( ret ) ;
		}

		public List<StatusSkillData> SetStatusSkillDataActiveItem( UnitData ud )
		{
			string					path = "commonresource@icon_buff:" ;
			List<StatusSkillData>	ret = new List<StatusSkillData>() ;
			// Starts at index 2, so the first two active entries of the unit data are never
			// listed. Empty ids and ids with no owned skill are skipped.
			for( int i=2;  i<ud.unitDatas.active.Count;  i++ )
			{
				Debug.Log( "ud.unitDatas.active[" + i + "].id" + ud.unitDatas.active[i].id ) ;
				if( StringExtensions.IsEmpty( ud.unitDatas.active[i].id ) == true )           {  continue ;  }
				ActiveSkillData  asd = _user.activeSkill.GetActiveSkill( ud.unitDatas.active[i].id ) ;
				if( asd == null )  {  continue ;  }
				StatusSkillData		sss  = new StatusSkillData() ;
				ItemsJunctionFunction	ijf = new ItemsJunctionFunction() ;
				List<int>			mprecast = ijf.GetActiveSkillMPRecast( asd ) ;
					sss.image   = path + asd.datas.header ;
					sss.name    = asd.datas.name ;
					sss.comment = SkillInformation( asd ) ;
					sss.value   = new int[ 4 ] ;
				ret.Add( sss ) ;
			}
			return( ret ) ;
		}

		/// <summary>
		/// 説明文を加工
		/// </summary>
		private string SkillInformation( ActiveSkillData data )
		{
			// mprecast must hold at least two values: [0] is shown as MP and [1] as recast.
			ItemsJunctionFunction		ijf = new ItemsJunctionFunction() ;
			List<int>					mprecast = ijf.GetActiveSkillMPRecast( data ) ;
			return( string.Format( "{0} [ {1} {2} / {3} {4} ]\n{5}", data.datas.name
													, TextResource.Get( "scene_unit", "skill_mp"    , false )	, mprecast[0]
													, TextResource.Get( "scene_unit", "skill_recast", false )	, mprecast[1]
													, ConvertSkillInformation( data ) ) ) ;
		}

		/// <summary>
		/// 特殊文字を数値に変換する
		/// </summary>
		private string ConvertSkillInformation( ActiveSkillData data )
		{
			// Both arrays have ACTIVESKILLDATASET_EFFECT entries, so a skill with more effects
			// than that would index past them.
			List<int>			pot = DataSetDef.SetInitialize( DataSetDef.ACTIVESKILLDATASET_EFFECT, 0 ) ;
			List<int>			sgr = DataSetDef.SetInitialize( DataSetDef.ACTIVESKILLDATASET_EFFECT, 0 ) ;
			string				res = data.datas.comment ;
			for( int i=0;  i<data.datas.effect.Count;  i++ )
			{
				// A null effect leaves its placeholders in the text unchanged.
				if( data.datas.effect[i] == null )  {  continue ;  }
				// The value grows linearly with skill level. Example: power 50, level 3 and
				// growth[0] 10 give 80; {0:P} becomes 80 and {0:P%10} becomes 8. Accuracy works
				// the same way using growth[1].
				pot[i] = data.datas.effect[i].power      + data.level * data.datas.effect[i].growth[0] ;
				sgr[i] = data.datas.effect[i].accuracy   + data.level * data.datas.effect[i].growth[1] ;
				// Replacements are chained per effect index. The plain {i:P} form cannot match
				// inside {i:P%10}, because the closing brace differs.
				res    = res.Replace( "{"+i+":P}"   , string.Format( "<color=#FF63A1> {0} </color>", pot[i] ) )
							.Replace( "{"+i+":A}"   , string.Format( "<color=#A9F1FF> {0} </color>", sgr[i] ) )
							.Replace( "{"+i+":P%10}", string.Format( "<color=#FF63A1> {0} </color>", ( pot[i] / 10.0f ).ToString() ) )
							.Replace( "{"+i+":A%10}", string.Format( "<color=#A9F1FF> {0} </color>", ( sgr[i] / 10.0f ).ToString() ) )
							.Replace( "{"+i+":P%100}", string.Format( "<color=#FF63A1> {0} </color>", ( pot[i] / 100.0f ).ToString() ) )
							.Replace( "{"+i+":A%100}", string.Format( "<color=#A9F1FF> {0} </color>", ( sgr[i] / 100.0f ).ToString() ) )
							.Replace( "{"+i+":P%1000}", string.Format( "<color=#FF63A1> {0} </color>", ( pot[i] / 1000.0f ).ToString() ) )
							.Replace( "{"+i+":A%1000}", string.Format( "<color=#A9F1FF> {0} </color>", ( sgr[i] / 1000.0f ).ToString() ) ) ;
			}
			return( res ) ;
		}

		public void FullHPMP( bool flgHP, bool flgMP )
		{
			// Delegates the HP and MP restore to the party data functions.
			FunctionDataSet.Instance.partyDataF.FullHPMP( flgHP, flgMP ) ;
		}

		public void SubPerHPMP( double subHP, double subMP )
		{
			// Delegates the proportional HP and MP reduction to the party data functions.
			FunctionDataSet.Instance.partyDataF.SubPerHPMP( subHP, subMP ) ;
		}
		public void Setfavorite( string id, bool favorite)
		{
			// An id with no matching companion leaves every bookmark unchanged.
			UnitData	ud = _user.unitData.soushin.Find( a => ( a.id == id ) ) ;
			if( ud != null )
			{
				ud.favorite = favorite ;
			}
		}
		/// <summary>
		/// mod 1 sorts by name, 2 by rank, and anything else by index.
		/// OrderBy keeps ties in input order.
		/// </summary>
		public StatusDataList GetSort( StatusDataList dat, int mod, bool ascending )
		{
			// Each branch returns a new list, so the order of dat is not changed.
			switch( mod )
			{
			case 1  :	 return( new StatusDataList( ( ascending == true ) ? dat.OrderBy        ( a => ( a.name ) ).ToList() : dat.OrderByDescending( a => ( a.name ) ).ToList() ) ) ;
			case 2  :	 return( new StatusDataList( ( ascending == true ) ? dat.OrderBy        ( a => ( a.rank ) ).ToList() : dat.OrderByDescending( a => ( a.rank ) ).ToList() ) ) ;
			default :	 return( new StatusDataList( ( ascending == true ) ? dat.OrderBy        ( a => ( a.index) ).ToList() : dat.OrderByDescending( a => ( a.index) ).ToList() ) ) ;
			}
		}
		/// <summary>
		/// Keeps only entries whose bookmark equals the given one. jobs must have an entry for every
		/// divine[0] value present.
		/// </summary>
		public StatusDataList GetUnitStatusListJobFavorite( StatusDataList dat, bool[] jobs, bool bookmark )
		{
			StatusDataList	ret = new StatusDataList() ;
			for( int i=0;  i<dat.Count;  i++ )
			{
				if( dat[i].bookmark != bookmark )        {                       continue ;  }
				// divine[0] is used directly as an index into jobs, so an entry with no divine
				// value, or one beyond the array, would throw.
				if( jobs[ dat[i].divine[0] ] == false )  {                       continue ;  }
				ret.Add( dat[i] ) ;
			}
			return( ret ) ;
		}
		/// <summary>
		/// bookmark 0 ignores the bookmark, 2 keeps only bookmarked entries, and any other value
		/// keeps only unbookmarked ones.
		/// </summary>
		public StatusDataList GetUnitStatusListJobFavorite( StatusDataList dat, bool[] jobs, int bookmark )
		{
			StatusDataList	ret = new StatusDataList() ;
			for( int i=0;  i<dat.Count;  i++ )
			{
				// Example: bookmark 2 keeps entries with bookmark true, bookmark 1 keeps those
				// with false, and 0 skips this check.
				if( bookmark != 0 && dat[i].bookmark != ( bookmark == 2 ) )  {  continue ;  }
				if( jobs[ dat[i].divine[0] ] == false )                      {  continue ;  }
				ret.Add( dat[i] ) ;
			}
			return( ret ) ;
		}
		public StatusDataList GetUnitStatusListTabFilter( StatusDataList dat, int tn )
		{
			// Example: tn 3 searches for "@3;". This does not match "@13;", because the '@' must
			// come right before the 3.
			string			tag = "@" + tn.ToString() + ";" ;
			StatusDataList	ret = new StatusDataList() ;
			for( int i=0;  i<dat.Count;  i++ )
			{
				if( dat[i].tag.Contains( tag ) == false )  {  continue ;  }
				ret.Add( dat[i] ) ;
			}
			return( ret ) ;
		}
		public void SetCharaToUnit( string ch, string ud, int idx )
		{
			Debug.LogFormat( "SetCharaToUnit({0}, {1}, {2})", ch, ud, idx ) ;
			// An empty name gives null, and both units must be found before anything changes.
			UnitData	uch = ( ch.IsEmpty() == false ) ? _user.unitData.GetPlayerDic  ( ch ) : null ;
			UnitData	uud = ( ud.IsEmpty() == false ) ? _user.unitData.GetSoushinDic ( ud ) : null ;
			if( uch != null &&      uud != null )
			{
				// The companion is first removed from every slot of the character's division, so
				// it cannot end up in two slots at once.
				FunctionDataSet.Instance.divisionDataF.RemoveUnitFindAll( uch.DIVISION, uud.index ) ;
				// idx is offset by one because slot 0 of the division holds the character's own
				// unit.
				FunctionDataSet.Instance.divisionDataF.SetUnit( uch.DIVISION, 0, ( idx + 1 ), uud.index, false ) ;
			}
		}
		public void RemoveCharaToUnit( string ch, int idx )
		{
			// Applies the same +1 offset as SetCharaToUnit, so both take the same zero-based idx.
			RemoveCharaToUnit( ch, string.Empty, ( idx + 1 ) ) ;
		}
		public void RemoveCharaToUnit( string ch, string ud, int idx )
		{
			Debug.LogFormat( "RemoveCharaToUnit({0}, {1}, {2})", ch, ud, idx ) ;
			UnitData	uch = ( ch.IsEmpty() == false ) ? _user.unitData.GetPlayerDic  ( ch ) : null ;
			UnitData	uud = ( ud.IsEmpty() == false ) ? _user.unitData.GetSoushinDic ( ud ) : null ;
			if( uch != null )
			{
				// Here idx is used as the slot directly. When ud is empty or unknown, NONINDEX is
				// passed as the unit to remove.
				FunctionDataSet.Instance.divisionDataF.RemoveUnit( uch.DIVISION, 0, idx, ( ( uud == null ) ? DataSetDef.NONINDEX : uud.index ), false ) ;
			}
		}
		public void SetCharaToEquip( string ch, string it )
		{
			// Nothing happens unless the item is in the save data. Then both the character and the
			// equip unit must be found before the equipment slot is set.
			ItemData	item = UserDataSet.Save.itemData.GetItem( it ) ;
			if( item != null )
			{
				Debug.LogFormat( "SetCharaToEquip({0}, {1})", ch, item ) ;
				UnitData	uch = ( ch.IsEmpty() == false ) ? _user.unitData.GetPlayerDic  ( ch ) : null ;
				UnitData	uit = ( it.IsEmpty() == false ) ? _user.unitData.GetEquipDic  ( it ) : null ;
				if( uch != null && uit != null )
				{
					FunctionDataSet.Instance.divisionDataF.SetUnit( uch.DIVISION, 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, uit.index, true ) ;
				}
				Debug.LogFormat( "SetCharaToEquip = {0}, {1}, {2}", uch, uit, ( uch != null ) ? uch.DIVISION.units[ DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP ] : null ) ;
			}
		}
		public void RemoveCharaToEquip( string ch )
		{
			RemoveCharaToEquip( ch, string.Empty ) ;
		}
		public void RemoveCharaToEquip( string ch, string im )
		{
			Debug.LogFormat( "SetCharaToEquip({0}, {1})", ch, im ) ;
			UnitData	uch = ( ch.IsEmpty() == false ) ? _user.unitData.GetPlayerDic  ( ch ) : null ;
			UnitData	uit = ( im.IsEmpty() == false ) ? _user.unitData.GetEquipDic  ( im ) : null ;
			if( uch != null )
			{
				// Clears the character's equipment slot. NONINDEX is passed when no equip id is
				// given or none is found.
				FunctionDataSet.Instance.divisionDataF.RemoveUnit( uch.DIVISION, 0, DataSetDef.MIN_DIVISIONDATACONTROL_EQUIP, ( ( uit == null ) ? DataSetDef.NONINDEX : uit.index ), true ) ;
			}
		}
		public void OnChangeCharaToUnit( int n )
		{
			// Only a change reported as 0 resets the HP and MP gauges.
			if( n == 0 )  {  FunctionDataSet.Instance.partyDataF.InitHPMPGauge() ;  }
		}
		public void OnChangeCharaToEquip( int n )
		{
			if( n == 0 )  {  FunctionDataSet.Instance.partyDataF.InitHPMPGauge() ;  }
		}
		/// <summary>
		/// Pairs each of the first 15 slots with the slot 5 * emptyRows further back. With rows 0
		/// and 1 empty, emptyRows is 2: slot 0 pairs with slot 10 and slot 14 with slot 24. Nothing
		/// moves when row 0 is occupied.
		/// </summary>
		public void ZeroPartyToMoveChara()
		{
			PartyData		pd = _user.partys.player ;
			// A row counts as empty when none of its five slots holds a division with a valid
			// index.
			int				emptyRows = ZeroPartyToMoveCharaCheck( a => ( pd.division[a] != null ) && ( pd.division[a].index != DataSetDef.NONINDEX ) ) ;
			if( emptyRows > 0 )
			{
				for( int i=0; i<15; i++ )
				{
					FunctionDataSet.Instance.partyDataF.SetPartyData( i, i + ( 5 * emptyRows ) ) ;
				}
			}
		}
		public void ZeroPartyToMoveChara2()
		{
			PartyData		pd = _user.partys.player ;
			// This first count treats a slot as empty when its member has zero HP, so 4 means all
			// four rows have no one alive.
			int				emptyRows = ZeroPartyToMoveCharaCheck( a => ( pd.division[a]            != null )             &&
																	( pd.division[a].index     != DataSetDef.NONINDEX ) &&
																	( pd.division[a].hp.now    > 0 ) ) ;
			if( emptyRows == 4 )
			{
				// The shift then uses occupancy alone. Example: all rows wiped out, row 0 empty
				// and row 1 occupied gives 1, so slot i pairs with slot i + 5.
				emptyRows = ZeroPartyToMoveCharaCheck( a => ( pd.division[a] != null ) && ( pd.division[a].index != DataSetDef.NONINDEX ) ) ;
				for( int i=0; i<15; i++ )
				{
					FunctionDataSet.Instance.partyDataF.SetPartyData( i, i + ( 5 * emptyRows ) ) ;
				}
				// After the shift, every occupied front slot is set to 1 HP, so the front row no
				// longer counts as wiped out.
				for( int i=0; i<DataSetDef.PARTYDATA_BATTLEMEMBER; i++ )
				{
					if( ( pd.division[i] != null ) && ( pd.division[i].index != DataSetDef.NONINDEX ) )
					{
						pd.division[i].hp.now = 1 ;
					}
				}
			}
			else if( emptyRows > 0 )
			{
				for( int i=0; i<15; i++ )
				{
					FunctionDataSet.Instance.partyDataF.SetPartyData( i, i + ( 5 * emptyRows ) ) ;
				}
			}
		}
		/// <summary>
		/// Counts leading empty rows of five slots among the first four rows, stopping at the first
		/// row that has a match, so the result is 0 to 4.
		/// </summary>
		private int ZeroPartyToMoveCharaCheck( Func<int, bool> match )
		{
			int				emptyRows = 0 ;
			for( int i=0; i<4; i++ )
			{
				int		matches = 0 ;
				for( int j=0; j<5; j++ )
				{
					int		slot = ( i * 5 ) + j ;
					if( match( slot ) == true )  {  matches ++ ;  }
				}
				if( matches == 0 )  {  emptyRows ++ ;  }
				else            {        break ;  }
			}
			return( emptyRows ) ;
		}
	}
}
