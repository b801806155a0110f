/*
 * Categories of points: generic, coin, respawn, four ordinal coin kinds, and kill.
 */
using UnityEngine;

public enum PointsType
{
	Generic,
	Coin,
	Respawn,
	CoinFirst,
	CoinSecond,
	CoinThird,
	CoinFourth,
	Kill
};
