using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[Serializable]
public class GameRecorder {
	/// <summary>
	/// Samll data class to helop to record all customer data includeing:
	/// cutomerId;
	/// call dish, this means the customer has give a chance to choose which dishes they preferred
	///  
	/// </summary>
	[Serializable]
	public class RecordedCustomerInfo{
		public int ctmId;
		public bool specialDish;
		public List<int> callDishIds;
		public int ctmQueueIndex;
		public int inQueueIndex;
	}

	/// <summary>
	/// Small data class to record all dish on table including
	///  + dish id,
	///  + dish queue index / dish state (in waiting list or in cooking phare), 
	///  + seat index = -1 if in waiting list, seat index = 0,1,2,3 for cooking dish and means the index of the seat). 
	///  + and cooking value determine time to show dish is ready
	/// </summary>
	[Serializable]
	public class RecordedDishInfo{
		public int dishId = -1;
		public int state;
		public int seatIndex  = -1;
		public float cookingValue;
	}

	/// <summary>
	/// Same as above to record the coin on table, each coin will be assigned by a pool index which is the coin pool.
	/// </summary>
	[Serializable]
	public class RecordedCoinInfo{
		public int coinPoolIndex;
		public int mantissa;
		public int exponent;
		public Vector3 coinPosition = Vector3.zero;
		public int GetValue(){
			// The value is mantissa times ten to the exponent, rounded down. For example, mantissa
			// 25 and exponent 2 give 2500, and exponent -1 gives 2.
			return Mathf.FloorToInt( mantissa * Mathf.Pow(10f, exponent));
		}
	}

	[Serializable]
	public class RecordedVipInfo{
		public int vipState;
		public string startTime;
		public int vipId;
		public List<int> callDishIds = new List<int>();
		public List<int> eatedDishIds = new List<int>();
	}

	/// <summary>
	/// Used to record dalay time remain on each cat which will be shown on latest tweet when reopend the game.
	/// </summary>
	[Serializable]
	public class RecordedCatTwitterInfo{
		public int ctId;
		public string startTime;
		public float delayTime;
	}

	/// <summary>
	/// Recorded Game data include the flag indicate this data is validated or not
	/// List of customer
	/// List of dish 
	/// List of coin
	/// List of twitter
	/// </summary>
	[Serializable]
	public class RecordedGameInfo{
		public bool HasRecord = false;
		public List<RecordedCustomerInfo> customInfo = new List<RecordedCustomerInfo>();
		public List<RecordedDishInfo> dishInfo = new List<RecordedDishInfo>();
		public List<RecordedCoinInfo> coinInfo = new List<RecordedCoinInfo>();
		public List<RecordedCatTwitterInfo> ctInfo = new List<RecordedCatTwitterInfo>();
		public RecordedVipInfo vipInfo = new RecordedVipInfo();
		public string recordDate = string.Empty;
	}

	[SerializeField]
	RecordedGameInfo m_Record;

	/// <summary>
	/// While false, the customer, coin and dish Record methods return at once and change nothing.
	/// </summary>
	bool m_IsStartRecord = false;

	public GameRecorder(){

	}

	public RecordedGameInfo RecordInfo{
		get{ 
			return m_Record;
		}
	}

	/// <summary>
	/// Load recorded data from file
	/// </summary>
	public void LoadRecord(){
		// When loading fails, an empty record with HasRecord false replaces whatever was held, so
		// HasRecord reports no session to resume.
		if(!SaveData.Load<RecordedGameInfo>(SaveData.CommonKeys.InGameData, out m_Record)){
			 m_Record = new RecordedGameInfo();
		}
	}

	/// <summary>
	/// Set flag to indicate start record app data. Should invoke right before a new game is started
	/// </summary>
	public void StartRecord(){
		m_IsStartRecord = true;
	}

	/// <summary>
	/// Stop recording. Should use this method when we need to stop an in-game.
	/// </summary>
	public void StopRecord(){
		m_IsStartRecord = false;
	}

	public bool HasRecord(){
		return m_Record.HasRecord;
	}

	public void RecordSpawnCustomer(UI_Customer custom){
		if(!m_IsStartRecord) return;
		RecordedCustomerInfo rci= new RecordedCustomerInfo();
		rci.ctmId = custom.ID;
		rci.ctmQueueIndex = custom.QueueIndex;
		rci.inQueueIndex = custom.InQueueIndex;
		// The customer's own dish list is stored here, not a copy made in this method.
		rci.callDishIds = custom.CallDishs;
		m_Record.customInfo.Add(rci);
		DumpData();
	}

	public void RecordUpdateInQueueCustomer(UI_Customer custom){
		if (!m_IsStartRecord)
			return;
		// A customer is identified by id, queue index and in-queue index together. When no entry
		// matches, the call does nothing and the record stays unmarked.
		RecordedCustomerInfo recordedCustomer 
			= m_Record.customInfo.Find (rci 
			=> rci.ctmId == custom.ID && 
			rci.ctmQueueIndex == custom.QueueIndex
			&& rci.inQueueIndex == custom.InQueueIndex);
		if (recordedCustomer == null)
			return;
		recordedCustomer.callDishIds = custom.CallDishs;
		DumpData ();
	}

	public void RecordRemoveCustomer(UI_Customer custom){
		if(!m_IsStartRecord) return;
		RecordedCustomerInfo removed = m_Record.customInfo.Find(ctm => ctm.ctmId == custom.ID && ctm.ctmQueueIndex == custom.QueueIndex &&ctm.inQueueIndex == custom.InQueueIndex);
		if(removed == null){
			Debug.LogError("RecordRemoveCustomer => Can not find the customer in recorde");
			return;
		}
		m_Record.customInfo.Remove(removed);
		DumpData();
	}

	public void RecordAddCoin(UI_Coin coin){
		if(!m_IsStartRecord) return;
		RecordedCoinInfo rci = new RecordedCoinInfo();
		rci.exponent = coin.Data.exponent;
		rci.mantissa = coin.Data.mantissa;
		rci.coinPoolIndex = coin.CoinPoolIndex;
		rci.coinPosition = coin.transform.localPosition;
		m_Record.coinInfo.Add(rci);
		DumpData();
	}

	public void RecordCollectCoin(UI_Coin coin){
		if(!m_IsStartRecord) return;
		// Coins are matched by computed value and pool index, not position, so when two recorded
		// coins share both, the first one in the list is removed. A coin with no match leaves the
		// list unchanged, but the record is still marked.
		RecordedCoinInfo removed = m_Record.coinInfo.Find(c => coin.Data.GetValue() == c.GetValue() && coin.CoinPoolIndex == c.coinPoolIndex);
		if(removed != null)
			m_Record.coinInfo.Remove(removed);
		DumpData();
	}

	public void RecordServeDish(UI_Dish dish){
		if(!m_IsStartRecord) return;
		// Only one recorded dish may hold a seat index. A second dish for an occupied seat is
		// dropped with a warning and nothing is marked. Waiting dishes use seat -1, so this check
		// also refuses a serve with seat -1 while any waiting dish is recorded.
		RecordedDishInfo sameSeatInfo = m_Record.dishInfo.Find(item => {
			return item.seatIndex == dish.SeatIndex;
		});
		if(sameSeatInfo != null){
			Debug.LogWarning("Can't record dish because there is already another dish in the specific seat (" + dish.SeatIndex + ")");
			return;
		}
		RecordedDishInfo rdi = new RecordedDishInfo();
		rdi.dishId = dish.Food.id;
		rdi.state = (int)dish.DishState;
		rdi.seatIndex = dish.SeatIndex;
		m_Record.dishInfo.Add(rdi);
		DumpData();
	}

	public void RecordCookingDish(UI_Dish dish, float cookingValue){
		if(!m_IsStartRecord) return;
		RecordedDishInfo rdi;
		// Only a dish still in the Cooking state is matched by food id, so repeated calls for the
		// same cooking dish update one entry instead of adding more. A new entry gets seat -1, the
		// value for a dish not yet on a seat.
		rdi = m_Record.dishInfo.Find(d => d.dishId == dish.Food.id &&  d.state == (int)UI_Dish.State.Cooking);
		if(rdi == null){
			rdi = new RecordedDishInfo();
			rdi.dishId = dish.Food.id;
			rdi.state = (int)dish.DishState;
			rdi.seatIndex = -1;
			m_Record.dishInfo.Add(rdi);
		}
		rdi.cookingValue = cookingValue;
		DumpData();
	}

	
	/// <summary>
	/// Unlike the other Record methods, this one and RecordeDelayPushTwitter write even when
	/// recording is stopped. Pass false to hold off marking the record, for example during a batch
	/// of updates.
	/// </summary>
	public void RecordVipInfo(UI_InGameVipController vipController, bool dumpImmediatelly = true){
		m_Record.vipInfo.vipId = vipController.VipCustomer.ID;
		m_Record.vipInfo.startTime = vipController.m_StartTime.ToString();
		m_Record.vipInfo.callDishIds = vipController.VipCustomer.CallDishs;
		m_Record.vipInfo.vipState = (int)vipController.VipStatus;
		m_Record.vipInfo.eatedDishIds = vipController.m_EatedDish;

		if(dumpImmediatelly)
			DumpData();
	}

	public void RecordeRemoveDish(UI_Dish dish){
		RecordeRemoveDish(dish.Food.id, dish.SeatIndex, (int)dish.DishState);
	}

	/// <summary>
	/// A dish is removed only when its id, seat and state all match one entry.
	/// </summary>
	public void RecordeRemoveDish(int dishId, int seatIndex, int state){
		if(!m_IsStartRecord) return;
		
		RecordedDishInfo removed = m_Record.dishInfo.Find(d => d.dishId  == dishId 
			&& d.seatIndex == seatIndex && d.state == state);
		if(removed != null){
			m_Record.dishInfo.Remove(removed);
		}
			
		DumpData();
	}

	public void RecordeDelayPushTwitter(int id, float delay){
		RecordedCatTwitterInfo ctInfo = new RecordedCatTwitterInfo();
		ctInfo.ctId = id;
		ctInfo.delayTime = delay;
		// The start time is local time as text, so reading it back depends on the same culture
		// format.
		ctInfo.startTime = DateTime.Now.ToString();
		m_Record.ctInfo.Add(ctInfo);
		DumpData();
	}

	/// <summary>
	/// This only flags the record as present and stamps the time. Nothing is written to storage
	/// until SaveGameRecorder is called.
	/// </summary>
	public void DumpData(){
		m_Record.HasRecord = true;
		m_Record.recordDate = System.DateTime.Now.ToString();
	}

	public void SaveGameRecorder(){
		SaveData.Save<RecordedGameInfo>(SaveData.CommonKeys.InGameData, m_Record);
	}




}
