/*
 * A sort or filter menu entry with a display label, plus enums of sort and filter kinds where 99
 * means none.
 */
using UnityEngine;


public class SorterFilterItem{
	public SorterFilterItem() { }
	public string LabelName{get;set;}
	public enum FilterType{
		FILTER_TYPE_ALL = 0,
		FILTER_TYPE1,
		FILTER_TYPE2,
		FILTER_TYPE3,
		FILTER_TYPE4,
		FILTER_NONE = 99,
	}
	public enum SortType {
		SORTBY_LV=0,
		SORTBY_DEF,
		SORTBY_ATK,
		SORTBY_HP,
		SORTBY_RANK,
		SORTBY_NONE = 99,
	}
}
