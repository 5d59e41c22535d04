using UnityEngine;

/// <summary>
/// debug manager.
/// 各种开关拨动控制。
/// </summary>
public class DebugManager : Singleton<DebugManager>
{
	void Start() {
	}

	public bool IsQuickCooking { get; set; }
	public bool EnablePerfectPresent { get; set; }	// 启用完美接待率
    public bool PerfectCallDish { get; set; }
	public int CustomerVisitorSpeedAdd { get; set; }	// 速度上升
}
