{"code":0,"data":{"showAdBar":20,"showInterstitial":85,"noAdCount":3,"opAdMode":0}}
