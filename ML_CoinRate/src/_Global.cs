/*
 * Shapes for the ML.NET regression: LoadColumn indexes bind the tab-separated file's columns in
 * order 0 to 7, and the prediction's CoinRate is read from the trainer's Score output column.
 */
using Microsoft.ML.Data;

namespace ML_CoinRate
{
    public class CoinRateBase
    {
        [LoadColumn(0)]
        public float TotalRise;

        [LoadColumn(1)]
        public float TotalEven;

        [LoadColumn(2)]
        public float TotalFall;

        [LoadColumn(3)]
        public float TotalAmount;

        [LoadColumn(4)]
        public float TotalRate;

        [LoadColumn(5)]
        public float CoinPrice;

        [LoadColumn(6)]
        public float CointAmount;

        [LoadColumn(7)]
        public float CoinRate;                 // Predict Coin Rate(%)
    }

    public class CoinRatePrediction
    {
        [ColumnName("Score")]
        public float CoinRate;                 // Predict Coin Rate
    }
}
