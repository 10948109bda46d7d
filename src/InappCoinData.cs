/*
 * Serializable record of one coin pack: the coin amount, the price text and the store sku.
 */
using System;
using System.Xml.Serialization;


[Serializable]
public class InappCoinData
{
    public int coin;
    public string price;
    public string sku;
}
